SELECT c.admin_date_range AS AdminDefaultDateRange, c.admin_geo_area_id AS AdminGeographyId, c.brnd_id AS BrandId,
       c.competitor_brnd_ids AS CompetitorBrandIds, c.dlr_outlt_typ_ids AS DealerTypeIds, c.geo_area_id AS GeographyId,
       c.time_period_nm AS TimePeriodName, c.time_period_type AS TimePeriodType, g.is_dealer_report_level AS IsGeogLowestLevel
FROM criteria_default c JOIN geo_area g ON g.geo_area_id = c.geo_area_id
WHERE c.ldap_user_id = @ldap_user_id OR c.ldap_user_id = '*'
ORDER BY c.ldap_user_id = '*'
LIMIT 1;
