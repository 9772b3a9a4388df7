-- SQL Server stand-in: the tables behind the procedures.
CREATE TABLE geo_area (geo_area_id INTEGER PRIMARY KEY, parent_geo_area_id INTEGER REFERENCES geo_area, is_dealer_report_level INTEGER NOT NULL DEFAULT 0);
CREATE TABLE geo_area_name (geo_area_id INTEGER NOT NULL REFERENCES geo_area, lang_cd TEXT NOT NULL, geo_area_nm TEXT NOT NULL, PRIMARY KEY (geo_area_id, lang_cd));
CREATE TABLE brand (brnd_id INTEGER PRIMARY KEY, brnd_nm TEXT NOT NULL, brnd_logo_img TEXT NOT NULL);
CREATE TABLE dealer (dlr_id INTEGER PRIMARY KEY, dlr_nm TEXT NOT NULL, geo_area_id INTEGER NOT NULL REFERENCES geo_area, dlr_outlt_typ_id INTEGER NOT NULL);
CREATE TABLE dealer_sales (dlr_id INTEGER NOT NULL REFERENCES dealer, brnd_id INTEGER NOT NULL REFERENCES brand, clndr_yr_qtr_nm TEXT NOT NULL, sales INTEGER NOT NULL);
CREATE TABLE exhibit (url TEXT NOT NULL, lang_cd TEXT NOT NULL, exhibit_nm TEXT NOT NULL, PRIMARY KEY (url, lang_cd));
CREATE TABLE criteria_default (ldap_user_id TEXT PRIMARY KEY, admin_date_range TEXT NOT NULL, admin_geo_area_id INTEGER NOT NULL, brnd_id INTEGER NOT NULL,
    competitor_brnd_ids TEXT NOT NULL, dlr_outlt_typ_ids TEXT NOT NULL, geo_area_id INTEGER NOT NULL, time_period_nm TEXT NOT NULL, time_period_type TEXT NOT NULL);
CREATE TABLE map_registration (client_nm TEXT NOT NULL, app_module_nm TEXT NOT NULL, brnd_id INTEGER NOT NULL, app_module_id INTEGER NOT NULL);
CREATE TABLE clickstream (ldap_user_id TEXT, app_func_url TEXT, geo_area_id INTEGER, session_id TEXT, visit_ts TEXT NOT NULL DEFAULT (datetime('now')));
