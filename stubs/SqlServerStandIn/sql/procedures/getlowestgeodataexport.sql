-- A row per dealer of the area: its sales per brand in the quarter, or in the year's quarters when annual.
WITH sales AS (
    SELECT d.dlr_id, d.dlr_nm, b.brnd_nm, sum(s.sales) AS total
    FROM dealer d JOIN dealer_sales s ON s.dlr_id = d.dlr_id JOIN brand b ON b.brnd_id = s.brnd_id
    WHERE d.geo_area_id = @parentgeoareaid
      AND ',' || @dealertypes || ',' LIKE '%,' || d.dlr_outlt_typ_id || ',%'
      AND ',' || @cptvbrnds || ',' LIKE '%,' || b.brnd_id || ',%'
      AND CASE WHEN @isannual THEN substr(s.clndr_yr_qtr_nm, 1, 4) = @currenttimeperiod ELSE s.clndr_yr_qtr_nm = @currenttimeperiod END
    GROUP BY d.dlr_id, b.brnd_id
    ORDER BY b.brnd_id)
SELECT dlr_nm AS Dealer, group_concat(brnd_nm || ': ' || total, '; ') AS SalesByBrand, sum(total) AS TotalSales
FROM sales
GROUP BY dlr_id
ORDER BY dlr_nm;
