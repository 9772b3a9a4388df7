SELECT brnd_id AS BrandId, app_module_id AS AppModuleId
FROM map_registration
WHERE client_nm = @clientname AND app_module_nm = @appmodulename;
