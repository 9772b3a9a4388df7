INSERT INTO clickstream (ldap_user_id, app_func_url, geo_area_id, session_id) VALUES (@ldap_user_id, @app_func_url, @geo_area_id, @session_id);
