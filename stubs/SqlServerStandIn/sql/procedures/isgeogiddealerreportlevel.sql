SELECT coalesce((SELECT is_dealer_report_level FROM geo_area WHERE geo_area_id = @p1), 0) AS IsDealerReportLevel;
