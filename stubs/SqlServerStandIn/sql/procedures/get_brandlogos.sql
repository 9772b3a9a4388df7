-- Brands of the competitor list sold in the area by the given outlet types in the quarter (or year).
SELECT DISTINCT b.brnd_id, b.brnd_nm, b.brnd_logo_img
FROM brand b JOIN dealer_sales s ON s.brnd_id = b.brnd_id JOIN dealer d ON d.dlr_id = s.dlr_id
WHERE d.geo_area_id = @geo_area_id
  AND ',' || @competitorbrandlist || ',' LIKE '%,' || b.brnd_id || ',%'
  AND ',' || @dlr_outlt_typ_ids || ',' LIKE '%,' || d.dlr_outlt_typ_id || ',%'
  AND (s.clndr_yr_qtr_nm = @clndr_yr_qtr_nm OR substr(s.clndr_yr_qtr_nm, 1, 4) = @clndr_yr_qtr_nm)
ORDER BY b.brnd_id;
