WITH RECURSIVE trail(id, parent, depth) AS (
    SELECT geo_area_id, parent_geo_area_id, 0 FROM geo_area WHERE geo_area_id = @parentgeoareaid
    UNION ALL SELECT g.geo_area_id, g.parent_geo_area_id, t.depth + 1 FROM geo_area g JOIN trail t ON g.geo_area_id = t.parent)
SELECT (SELECT group_concat(name, '>')
        FROM (SELECT (SELECT n.geo_area_nm FROM geo_area_name n WHERE n.geo_area_id = t.id ORDER BY n.lang_cd = @lang_cd DESC, n.lang_cd = 'en-US' DESC LIMIT 1) AS name
              FROM trail t ORDER BY t.depth DESC)) AS GeographyPath,
       @currenttimeperiod AS TimePeriodName;
