-- Arguments: @p1 area id, @p2 delimiter (DEFAULT: ' > '), @p3 language.
WITH RECURSIVE trail(id, parent, depth) AS (
    SELECT geo_area_id, parent_geo_area_id, 0 FROM geo_area WHERE geo_area_id = @p1
    UNION ALL SELECT g.geo_area_id, g.parent_geo_area_id, t.depth + 1 FROM geo_area g JOIN trail t ON g.geo_area_id = t.parent)
SELECT group_concat(name, coalesce(@p2, ' > ')) AS GeoAreaParentNames
FROM (SELECT (SELECT n.geo_area_nm FROM geo_area_name n WHERE n.geo_area_id = t.id ORDER BY n.lang_cd = @p3 DESC, n.lang_cd = 'en-US' DESC LIMIT 1) AS name
      FROM trail t ORDER BY t.depth DESC);
