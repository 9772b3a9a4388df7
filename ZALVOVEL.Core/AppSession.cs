/*
 * Builds the per-request session state for a user: it reads the HTTP headers into a RequestInfo,
 * loads default report criteria from the database, and builds the geography breadcrumb.
 * InitializeDefaults runs these steps in a fixed order. Headers come first because InitCriteria
 * and BuildGeographyCrumbChain read the user's language and id from RequestHeaders. Criteria come
 * next because the breadcrumb starts from CurrentCriteria.GeographyId. IsAdminUser also needs
 * RequestHeaders to be set before it is called.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using ZALVOVEL.Core.Contracts;
using ZALVOVEL.Core.Helpers;
using ZALVOVEL.DAL;
using ZALVOVEL.DAL.Contracts;
using ZALVOVEL.Models;
using System.Web.Configuration;

namespace ZALVOVEL.Core
{
    public class AppSession : ISession
    {
        private readonly IDataRetriever DR;

        private RequestInfo _requestHeaders;
        private Criteria _currentCriteria;
        private Breadcrumb<GeographyNode> _geographyCrumbs;
        private bool _isLowestGeogLevel;

        public RequestInfo RequestHeaders
        {
            get { return _requestHeaders; }
            set { _requestHeaders = value; }
        }

        public Criteria CurrentCriteria
        {
            get { return _currentCriteria; }
            set { _currentCriteria = value; }
        }

        public Breadcrumb<GeographyNode> GeographyCrumbs
        {
            get { return _geographyCrumbs; }
            set { _geographyCrumbs = value; }
        }

        public bool IsLowestGeogLevel
        {
            get { return _isLowestGeogLevel; }
            set { _isLowestGeogLevel = value; }
        }

        /// <summary>
        /// The breadcrumb is created empty here so that BuildGeographyCrumbChain can clear and
        /// refill it without a null check.
        /// </summary>
        public AppSession(IDataRetriever dr)
        {
            DR = dr;
            GeographyCrumbs = new Breadcrumb<GeographyNode>();
        }

        public bool IsAdminUser()
        {
            // The profile groups are a comma-separated list. The match is exact and
            // case-sensitive, with no trimming, so "Users, Admins" yields " Admins", which does
            // not equal "Admins".
            string[] userGroups = RequestHeaders.UserProfileGroups.Split(',');
            string matchName = WebConfigurationManager.AppSettings["AdminRoleName"];
            bool isInUserGroup = false;

            for (int i = 0; i < userGroups.Length; i++)
            {
                if (userGroups[i].Equals(matchName))
                {
                    isInUserGroup = true;
                    break;
                }
            }
			return isInUserGroup;
        }

        /// <summary>
        /// Copies each header onto the RequestInfo property whose name KeyNameConverter derives
        /// from the header key. Then, for every property of NullRequestInfo, a value that is still
        /// null or empty is replaced with that default. A null request therefore returns all
        /// defaults.
        /// </summary>
        public RequestInfo GetRequestHeaders(HttpRequest request)
        {
            RequestInfo requestInfo = new RequestInfo();

            if (request != null)
            {
                foreach (string key in request.Headers.Keys)
                {
                    AppHelper.SetProperty(requestInfo, AppHelper.KeyNameConverter(key), request.Headers[key]);
                }
            }
            NullRequestInfo defaults = new NullRequestInfo();

            foreach (var pi in defaults.GetProperties())
            {
                // This assumes RequestInfo has a property with the same name as each
                // NullRequestInfo property.
                object pVal = requestInfo.GetType().GetProperty(pi.Name).GetValue(requestInfo, null);
                if (pVal == null || String.IsNullOrEmpty(pVal.ToString()))
                {
                    AppHelper.SetProperty(requestInfo, pi.Name, (string)defaults.GetPropertyValue(pi.Name));
                }
            }

            return requestInfo;
        }

        public void InitCriteria()
        {
            Criteria defaultCriteria = new Criteria();
            SqlDAO sqlObj = new SqlDAO();

            //Get Parameters
            SqlParameter[] sqlParameterArrays = new[] {
			new SqlParameter("@lang_cd", RequestHeaders.UserProfileLanguage),
			new SqlParameter("@Ldap_user_id", RequestHeaders.UserProfileUID)
			};

            // Only the first row of the result is used, so the procedure must return at least one
            // row for this user and language.
            DataRow criteriaDefaultRow  = sqlObj.ExecStoredProcTable("dbo.SetCriteriaDefaultValues", sqlParameterArrays).Rows[0]; 
            defaultCriteria.AdminDefaultDateRange = criteriaDefaultRow["AdminDefaultDateRange"].ToString();
            // AdminDefaultDateRange must be "start,end". For "A,B" the start is "A" and the end is
            // "B". A value with no comma has no element at index 1.
            defaultCriteria.AdminStartDate = defaultCriteria.AdminDefaultDateRange.Split(",".ToCharArray())[0];
            defaultCriteria.AdminEndDate = defaultCriteria.AdminDefaultDateRange.Split(",".ToCharArray())[1];
            defaultCriteria.AdminGeographyId = Convert.ToInt32(criteriaDefaultRow["AdminGeographyId"]);
            defaultCriteria.BrandId = Convert.ToInt32(criteriaDefaultRow["BrandId"]);
            defaultCriteria.CompetitorBrandIds = criteriaDefaultRow["CompetitorBrandIds"].ToString();
            defaultCriteria.DealerTypeIds = criteriaDefaultRow["DealerTypeIds"].ToString();
            defaultCriteria.GeographyId = Convert.ToInt32(criteriaDefaultRow["GeographyId"]);
            defaultCriteria.TimePeriodName = criteriaDefaultRow["TimePeriodName"].ToString();
            defaultCriteria.TimePeriodType = criteriaDefaultRow["TimePeriodType"].ToString();
            // This is true only when the column's text is exactly "1". Values such as "true" or
            // "01" give false.
            IsLowestGeogLevel = criteriaDefaultRow["IsGeogLowestLevel"].ToString().Equals("1");
            CurrentCriteria = defaultCriteria;
        }

        /// <summary>
        /// Rebuilds the trail from the BreadcrumbData rows in the order they are returned. Column 0
        /// is parsed as the area id and column 1 is the name. An empty result leaves an empty
        /// trail.
        /// </summary>
        public void BuildGeographyCrumbChain(int geographyId)
        {
            DataTable dt = DR.GetDataTable("BreadcrumbData", new object[] {
			geographyId,
			RequestHeaders.UserProfileLanguage
			});
            GeographyCrumbs.Trail.Clear();
            foreach (DataRow dr in dt.Rows)
            {
                GeographyNode geoNode = new GeographyNode();
                geoNode.AreaId = int.Parse(dr[0].ToString());
                geoNode.AreaName = dr[1].ToString();
                GeographyCrumbs.AddNode(geoNode);
            }                  
        }

        public void InitializeDefaults(HttpContext context)
        {
            RequestHeaders = GetRequestHeaders(context.Request);
            InitCriteria();
            BuildGeographyCrumbChain(CurrentCriteria.GeographyId);
        }
    }
}
