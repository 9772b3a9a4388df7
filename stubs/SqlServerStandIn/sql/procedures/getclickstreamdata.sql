-- Visits logged in the area's subtree between the dates, a row per user, exhibit and region, a user's rows together.
WITH RECURSIVE subtree(id) AS (
    SELECT @parentid
    UNION ALL SELECT g.geo_area_id FROM geo_area g JOIN subtree s ON g.parent_geo_area_id = s.id),
visit AS (
    SELECT c.* FROM clickstream c
    WHERE c.geo_area_id IN (SELECT id FROM subtree) AND date(c.visit_ts) BETWEEN date(@startdate) AND date(@enddate))
SELECT v.ldap_user_id AS UserName,
       coalesce((SELECT e.exhibit_nm FROM exhibit e WHERE lower(e.url) = lower(v.app_func_url) ORDER BY e.lang_cd = @lang_cd DESC, e.lang_cd = 'en-US' DESC LIMIT 1), v.app_func_url) AS ExhibitName,
       (SELECT n.geo_area_nm FROM geo_area_name n WHERE n.geo_area_id = v.geo_area_id ORDER BY n.lang_cd = @lang_cd DESC, n.lang_cd = 'en-US' DESC LIMIT 1) AS Region,
       count(*) AS Visits,
       (SELECT count(DISTINCT u.session_id) FROM visit u WHERE u.ldap_user_id = v.ldap_user_id) AS Logins
FROM visit v
GROUP BY v.ldap_user_id, ExhibitName, Region
ORDER BY v.ldap_user_id, ExhibitName, Region;
