-- A row per child area: the sales per brand of the dealers below it, and your brand's share among them.
WITH RECURSIVE subtree(root, id) AS (
    SELECT geo_area_id, geo_area_id FROM geo_area WHERE parent_geo_area_id = @parentgeoareaid
    UNION ALL SELECT s.root, g.geo_area_id FROM geo_area g JOIN subtree s ON g.parent_geo_area_id = s.id),
sales AS (
    SELECT s.root, b.brnd_id, b.brnd_nm, sum(x.sales) AS total
    FROM subtree s JOIN dealer d ON d.geo_area_id = s.id JOIN dealer_sales x ON x.dlr_id = d.dlr_id JOIN brand b ON b.brnd_id = x.brnd_id
    WHERE ',' || @dealertypes || ',' LIKE '%,' || d.dlr_outlt_typ_id || ',%'
      AND (',' || @cptvbrnds || ',' LIKE '%,' || b.brnd_id || ',%' OR b.brnd_id = @yourbrandid)
      AND CASE WHEN @isannual THEN substr(x.clndr_yr_qtr_nm, 1, 4) = @currenttimeperiod ELSE x.clndr_yr_qtr_nm = @currenttimeperiod END
    GROUP BY s.root, b.brnd_id
    ORDER BY b.brnd_id)
SELECT (SELECT n.geo_area_nm FROM geo_area_name n WHERE n.geo_area_id = root ORDER BY n.lang_cd = @lang_cd DESC, n.lang_cd = 'en-US' DESC LIMIT 1) AS Area,
       group_concat(brnd_nm || ': ' || total, '; ') AS SalesByBrand, sum(total) AS TotalSales,
       round(100.0 * sum(CASE WHEN brnd_id = @yourbrandid THEN total ELSE 0 END) / sum(total), 1) AS YourBrandSharePercent
FROM sales
GROUP BY root
ORDER BY Area;
