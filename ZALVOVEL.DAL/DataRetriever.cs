/*
 * Gives callers one entry point to a set of report queries: a caller passes the name of a private
 * method and its arguments, and reflection finds and invokes that method on this object. Each
 * private method forwards to one stored procedure or scalar SQL function through the
 * IDataAccessObject given to the constructor, passing parameters as anonymous objects with
 * ParameterName and Value. All queries therefore share that one data access object and its
 * configuration.
 */
using System;
using System.Data;
using System.Reflection;
using ZALVOVEL.DAL.Contracts;

namespace ZALVOVEL.DAL
{
    public class DataRetriever : IDataRetriever
    {
        private IDataAccessObject _dao;
        //Abstracts IDataAccessObject and enables a common 'connection' across all sub methods. 
        protected IDataAccessObject DAO
        {
            get { return _dao; }
            set { _dao = value; }
        }

        public DataRetriever(IDataAccessObject dataAccessObj)
        {
            DAO = dataAccessObj;
        }

        /// <summary>
        /// The name must match a non-public instance method of the runtime type exactly, case
        /// included; an unknown name leaves dynMethod null and throws NullReferenceException, and
        /// overloads throw AmbiguousMatchException. methodParams needs one argument per parameter
        /// in declaration order, exceptions from the query arrive wrapped in
        /// TargetInvocationException, and a method not returning a DataTable yields null through
        /// the as cast.
        /// </summary>
        public DataTable GetDataTable(string method, object[] methodParams = null)
        {
            MethodInfo dynMethod = GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance);

            return dynMethod.Invoke(this, methodParams) as DataTable;
        }

        /// <summary>
        /// Same lookup as GetDataTable, but the result is returned as is, so the bool from
        /// IsLowestGeographyLevel comes back boxed.
        /// </summary>
        public object GetDataScalar(string method, object[] methodParams = null)
        {
            MethodInfo dynMethod = GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance);

            return dynMethod.Invoke(this, methodParams);
        }

        private DataTable BreadcrumbData(int geogAreaID, string langCD)
        {
            return DAO.ExecStoredProcTable("dbo.[GetBreadCrumbData]"
                                         , new { ParameterName = "geoAreaId", Value = geogAreaID }
                                         , new { ParameterName = "lang_cd", Value = langCD });
        }

        /// <summary>
        /// Invoke does not fill these defaults for missing array entries, so a reflective caller
        /// passes both values; a null Value is sent by SqlClient as the procedure's own default for
        /// that parameter.
        /// </summary>
        private DataTable MappingRegistrationData(string clientName = null, string appModuleName = null)
        {
            return DAO.ExecStoredProcTable("dbo.[Map_GetMappingRegistrationData]"
                                         , new { ParameterName = "clientName", Value = clientName }
                                         , new { ParameterName = "appModuleName", Value = appModuleName });
        }

        private DataTable GetLowestGeoData(int parentGeoAreaId, string currentTimePeriod
            , bool isAnnual, string cptvBrnds
            , string dealerTypes, string lang_Cd)
        {
            // Names must match each procedure's own parameter names, which differ: this procedure
            // takes the language as userLang, the Higher and FilterSummary procedures as lang_cd.
            return DAO.ExecStoredProcTable("dbo.GetLowestGeoDataExport"
                , new { ParameterName = "parentGeoAreaId", Value = parentGeoAreaId }
                , new { ParameterName = "currentTimePeriod", Value = currentTimePeriod }
                , new { ParameterName = "isAnnual", Value = isAnnual }
                , new { ParameterName = "cptvBrnds", Value = cptvBrnds }
                , new { ParameterName = "dealerTypes", Value = dealerTypes }
                , new { ParameterName = "userLang", Value = lang_Cd });

        }

        private DataTable GetHigherGeoData(int parentGeoAreaId, string currentTimePeriod
            , bool isAnnual, string cptvBrnds, string dealerTypes
            , string lang_Cd, int yourBrandId)
        {
            return DAO.ExecStoredProcTable("dbo.GetHigherGeoDataExport"
                , new { ParameterName = "parentGeoAreaId", Value = parentGeoAreaId }
                , new { ParameterName = "currentTimePeriod", Value = currentTimePeriod }
                , new { ParameterName = "isAnnual", Value = isAnnual }
                , new { ParameterName = "cptvBrnds", Value = cptvBrnds }
                , new { ParameterName = "dealerTypes", Value = dealerTypes }
                , new { ParameterName = "lang_cd", Value = lang_Cd }
                , new { ParameterName = "yourBrandId", Value = yourBrandId });
        }

        private DataTable GetFilterSummaryData(int parentGeoAreaId, string currentTimePeriod
            , bool isAnnual, string cptvBrnds, string dealerTypes
            , string lang_Cd, int yourBrandId)
        {
            return DAO.ExecStoredProcTable("dbo.GetMainFilterSummary"
                , new { ParameterName = "parentGeoAreaId", Value = parentGeoAreaId }
                , new { ParameterName = "currentTimePeriod", Value = currentTimePeriod }
                , new { ParameterName = "isAnnual", Value = isAnnual }
                , new { ParameterName = "cptvBrnds", Value = cptvBrnds }
                , new { ParameterName = "dealerTypes", Value = dealerTypes }
                , new { ParameterName = "lang_cd", Value = lang_Cd }
                , new { ParameterName = "yourBrandId", Value = yourBrandId });
        }

        private bool IsLowestGeographyLevel(int geographyId)
        {
            // True only when the function's result prints as exactly "1"; a NULL result comes back
            // as DBNull, whose text is empty, so it gives false.
            return DAO.ExecCmdScalar("Select dbo.IsGeogIdDealerReportLevel(" + geographyId + ")").ToString().Equals("1");
        }

        private DataTable BrandLogoData(string langCD, string competitorBrandList, int geoAreaId, string dlr_outlt_typ_ids, string clndr_yr_qtr_nm)
        {
            return DAO.ExecStoredProcTable("dbo.[Get_BrandLogos]"
                , new { ParameterName = "lang_cd", Value = langCD }
                 , new { ParameterName = "competitorBrandList", Value = competitorBrandList }
                 , new { ParameterName = "geo_area_id", Value = geoAreaId }
                 , new { ParameterName = "dlr_outlt_typ_ids", Value = dlr_outlt_typ_ids }
                 , new { ParameterName = "clndr_yr_qtr_nm", Value = clndr_yr_qtr_nm });
        }
    }
}
