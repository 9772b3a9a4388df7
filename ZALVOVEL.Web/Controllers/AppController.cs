/*
 * Session-backed endpoints for the shared page frame: logoff, geography crumbs and selected time
 * period as child partials, and JSON calls for brand logos, the lowest-geography flag, the
 * selected brand, map registration and client timeout settings. Most read or change the AppSession
 * stored under Session["AppSession"]; SetGeographyCriteria sets the IsLowestGeogLevel flag that
 * GetBrandLogos and GetIsLowestGeogLevel later read. Data comes from the injected IDataRetriever
 * as a named query plus positional arguments.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Mvc;
using System.Web.Configuration;
using CaldeLor.Core.Web.UI.Framework.Models;
using ZALVOVEL.Core;
using ZALVOVEL.Core.Helpers;
using ZALVOVEL.Models;
using ZALVOVEL.DAL.Contracts;
using AppSession = ZALVOVEL.Core.AppSession;
using ZALVOVEL.Web.Utilities.Filters.Action;
 
namespace ZALVOVEL.Web.Controllers
{
    public class AppController : GlobalizationBaseController
    {
        private readonly IDataRetriever DR;
        public AppController(IDataRetriever dr)
        {
            DR = dr;
        }
        
        public ActionResult LogOff()
        {
            // The OpenAM logout URL is followed directly by the configured go-to query string,
            // with nothing inserted between them.
            string locationUrl = WebConfigurationManager.AppSettings["OpenAMLogoutUrl"] + WebConfigurationManager.AppSettings["GoToQueryString"];
            //remove auth cookie
            Response.Cookies.Add(new HttpCookie(WebConfigurationManager.AppSettings["ASPNETSessionCookie"], ""));
            // Clear empties the session items at once, so nothing later in this request sees an
            // AppSession; Abandon ends the session itself when the request completes.
            Session.Clear();
            //expire session
            Session.Abandon();

            // if this a partial page call via ajax we cannot redirect to the new url because it will load
            // the content as partial content into the body.  Instead we return to the javascript of the page
            // to call 'window.location.replace' which will replace the current url preventing browser back
            // and load the external url as a full page with the full header menu system
            if (Request.IsAjaxRequest())
                return JavaScript("window['location'].replace('" + locationUrl + "')"); 
                
            return Redirect(locationUrl);
        }

        /// <summary>
        /// Returns the geography crumb trail, rebuilding it when it does not end at the current geography.
        /// </summary>
        [AllowResultFilter(ControllerRegEx = "EXHIBIT", ActionRegEx = "OBRETEC")]
        [ChildActionOnly]
        [EnforceUpdatedProfileFilter]
        public ActionResult GeographyCrumbs()
        {
            AppSession appSession = Session["AppSession"] as AppSession;
            try
            {
                if (appSession.GeographyCrumbs.GetLastNode().AreaId != appSession.CurrentCriteria.GeographyId)
                {
                    // This should only happen when exhibits do not set this value.
                    appSession.BuildGeographyCrumbChain(appSession.CurrentCriteria.GeographyId);
                    // Writing the object back stores the rebuilt chain explicitly, which matters
                    // when the session store serializes the object instead of keeping the
                    // reference.
                    Session["AppSession"] = appSession;
                }
            }
            catch
            {
                throw;
            }
            return PartialView("Partial/GeographyCrumbs", appSession.GeographyCrumbs);
        }

        /// <summary>
        /// Returns no content; the call only changes session state.
        /// </summary>
        [HttpPost]
        public void SetGeographyCriteria(int geographyId)
        {
            try
            {
                // The direct cast means a missing AppSession throws a NullReferenceException on
                // the next line.
                AppSession appSession = (AppSession)Session["AppSession"];
                appSession.CurrentCriteria.GeographyId = geographyId;
                // The scalar is unboxed to bool, so the named query must return a bit-typed value
                // or an InvalidCastException is thrown. This flag decides whether GetBrandLogos
                // returns any rows.
                appSession.IsLowestGeogLevel = (bool)DR.GetDataScalar("IsLowestGeographyLevel", appSession.CurrentCriteria.GeographyId);
                Session["AppSession"] = appSession;
            }
            catch
            {
                throw;
            }
        }

        [HttpPost]
        public ActionResult GetMappingRegistrationData()
        {
            try
            {
                // The client and app theme names select the registration data; only the first row
                // is read, so an empty result throws.
                System.Data.DataTable domainData = DR.GetDataTable("MappingRegistrationData", ThemeLibrary.GetClientTheme(), ThemeLibrary.GetAppTheme());
            
                var mapRegistration = new MapRegistrationDTO
                {
                    BrandId = int.Parse(domainData.Rows[0]["BrandId"].ToString(), GlobalizationHelper.GetFormatProvider(true)),
                    AppModuleId = int.Parse(domainData.Rows[0]["AppModuleId"].ToString(), GlobalizationHelper.GetFormatProvider(true))
                };
                return Json(mapRegistration);
            }
            catch
            {
                throw;
            }
        }

        public ActionResult GetBrandLogos()
        {
            List<BrandDTO> brandList = new List<BrandDTO>();
            AppSession appSession = Session["AppSession"] as AppSession;

            // Above the lowest geography level no query runs and the client gets an empty JSON
            // array. A null AppSession throws here, unlike the two getters below that fall back to
            // false and 0.
            if (appSession.IsLowestGeogLevel)
            {
                // Arguments are passed positionally in this order: culture, competitor brand ids,
                // geography id, dealer type ids, time period name.
                System.Data.DataTable brandLogos = DR.GetDataTable(
                        "BrandLogoData",
                        GlobalizationHelper.GetCurrentCulture(),
                        appSession.CurrentCriteria.CompetitorBrandIds,
                        appSession.CurrentCriteria.GeographyId,
                        appSession.CurrentCriteria.DealerTypeIds,
                        appSession.CurrentCriteria.TimePeriodName);

                foreach (System.Data.DataRow row in brandLogos.Rows)
                {
                    brandList.Add(new BrandDTO
                    {
                        name = row["brnd_nm"].ToString(),
                        image = row["brnd_logo_img"].ToString(),
                        BrandId = int.Parse(row["brnd_id"].ToString(), GlobalizationHelper.GetFormatProvider(true))
                    });
                }
            }

            // AllowGet is required because MVC refuses JSON responses to GET requests by default.
            return Json(brandList, JsonRequestBehavior.AllowGet);
        }

        public ActionResult GetIsLowestGeogLevel()
        {
            bool flag = false;
            AppSession appSession = Session["AppSession"] as AppSession;

            // Without a session the flag is reported as false rather than throwing.
            if (appSession != null)
            {
                flag = appSession.IsLowestGeogLevel;
            }
            return Json(flag, JsonRequestBehavior.AllowGet);
        }

        public ActionResult GetSelectedBrand()
        {
            var selectedBrandId = 0;
            AppSession appSession = Session["AppSession"] as AppSession;

            if (appSession != null)
            {
                selectedBrandId = appSession.CurrentCriteria.BrandId;
            }
            return Json(selectedBrandId, JsonRequestBehavior.AllowGet);
        }

        [HttpPost]
        public ActionResult GetSessionOptions()
        {
            // A missing TimeoutEarlyBy setting makes int.Parse throw ArgumentNullException.
            int addTime = int.Parse(WebConfigurationManager.AppSettings["TimeoutEarlyBy"]);

            // interval is Session.Timeout minutes in milliseconds minus TimeoutEarlyBy: with a
            // 20-minute timeout and 60000 it is 1,200,000 − 60,000 = 1,140,000, one minute before
            // the server session ends. The flag settings are lowercased so the client receives
            // "true" or "false"; a missing one throws on ToLower.
            var serverSettings = new
            {
                timeoutActive = WebConfigurationManager.AppSettings["IsTimeoutActive"].ToLower(),
                showCountdown = WebConfigurationManager.AppSettings["ShowCountdown"].ToLower(),
                interval = (Session.Timeout * 60000) - addTime,
                keepAlive = WebConfigurationManager.AppSettings["KeepAlive"].ToLower(),
                hbInterval = int.Parse(WebConfigurationManager.AppSettings["HeartbeatInterval"]),
                extendUrl = WebConfigurationManager.AppSettings["ExtendUrl"],
                logoffUrl = WebConfigurationManager.AppSettings["LogOffUrl"]
            };

            // POST-only, so the default block on JSON GET responses does not apply.
            return Json(serverSettings);
        }

        [AllowResultFilter(ControllerRegEx = "EXHIBIT", ActionRegEx = "OBRETEC")]
        [ChildActionOnly]
        public ActionResult SelectedTimePeriod()
        {
            AppSession appSession = Session["AppSession"] as AppSession;
            Criteria searchCriteria = appSession.CurrentCriteria;
            string lang_cd = GlobalizationHelper.GetCurrentCulture();
            DataTable infoData;
            // The seven values go positionally to GetFilterSummaryData in this order;
            // TimePeriodType is reduced to a yearly flag. ObretecCSV builds the same list for its
            // summary query.
            List<object> pms = new List<object>
            {
                searchCriteria.GeographyId,
                searchCriteria.TimePeriodName,
                // we don't have a 'yearlyEnum', so we do a string comparison at each call.
                searchCriteria.TimePeriodType.ToLower() == "yearly",
                searchCriteria.CompetitorBrandIds,
                searchCriteria.DealerTypeIds,
                lang_cd,
                searchCriteria.BrandId
            };
            try
            {
                infoData = DR.GetDataTable("GetFilterSummaryData", pms.ToArray());
            }
            catch { throw; }
            // Only the first row's TimePeriodName is shown; an empty result throws.
            return PartialView("Partial/SelectedTimePeriod", infoData.Rows[0]["TimePeriodName"].ToString());
        }

        public ActionResult Help()
        {
            return PartialView("Partial/Help");
        }
    }
}
