-- SQL Server stand-in: seed rows. States are the dealer report level; names in each implemented culture.
INSERT INTO geo_area VALUES (1, NULL, 0), (2, 1, 0), (3, 1, 0), (4, 2, 1), (5, 2, 1), (6, 3, 1);
INSERT INTO geo_area_name VALUES
    (1, 'en-US', 'United States'), (1, 'fr-CA', 'États-Unis'),
    (2, 'en-US', 'Northeast'), (2, 'fr-CA', 'Nord-Est'),
    (3, 'en-US', 'West'), (3, 'fr-CA', 'Ouest'),
    (4, 'en-US', 'New York'), (4, 'fr-CA', 'New York'),
    (5, 'en-US', 'New Jersey'), (5, 'fr-CA', 'New Jersey'),
    (6, 'en-US', 'California'), (6, 'fr-CA', 'Californie');
INSERT INTO brand VALUES
    (1, 'Alpha Motors', '/Content/themes/apps/ZALVOVEL/images/brand_logos/alpha.png'),
    (2, 'Beta Autos', '/Content/themes/apps/ZALVOVEL/images/brand_logos/beta.png'),
    (3, 'Gamma Cars', '/Content/themes/apps/ZALVOVEL/images/brand_logos/gamma.png');
-- Outlet types: 1 sales, 2 service.
INSERT INTO dealer VALUES (1, 'Empire Motors', 4, 1), (2, 'Hudson Auto', 4, 2), (3, 'Garden State Cars', 5, 1), (4, 'Pacific Motors', 6, 1), (5, 'Golden Gate Autos', 6, 2);
-- Quarterly sales of 2025; a dealer does not sell every brand.
INSERT INTO dealer_sales
    SELECT d.dlr_id, b.brnd_id, '2025 Q' || q.n, 10 + (d.dlr_id * 7 + b.brnd_id * 11 + q.n * 3) % 40
    FROM dealer d, brand b, (SELECT 1 AS n UNION SELECT 2 UNION SELECT 3 UNION SELECT 4) q
    WHERE (d.dlr_id + b.brnd_id) % 4 <> 0;
INSERT INTO exhibit VALUES
    ('/Exhibit/Obretec', 'en-US', 'Market Share'), ('/Exhibit/Obretec', 'fr-CA', 'Part de marché'),
    ('/Admin/ClickAnalysis', 'en-US', 'Click Analysis'), ('/Admin/ClickAnalysis', 'fr-CA', 'Analyse des clics'),
    ('/Admin/UploadBrandImages', 'en-US', 'Brand Logos'), ('/Admin/UploadBrandImages', 'fr-CA', 'Logos des marques'),
    ('/Admin/UserAudit', 'en-US', 'User Audit'), ('/Admin/UserAudit', 'fr-CA', 'Audit des utilisateurs');
-- '*' is the fallback for any user.
INSERT INTO criteria_default VALUES
    ('*', '2020-01-01,2030-12-31', 1, 1, '1,2,3', '1,2', 1, '2025 Q4', 'quarterly'),
    ('2', '2020-01-01,2030-12-31', 2, 2, '1,2,3', '1', 4, '2025', 'yearly');
INSERT INTO map_registration VALUES ('OBRETEC', 'ZALVOVEL', 1, 7);
