/*
 * OBRETEC exhibit pages and their CSV export. Obretec renders the view with the session's
 * lowest-geography flag; ObretecCSV fetches lowest- or higher-level data for the session criteria,
 * names the file from the filter summary's geography path and time period, and streams it through
 * ExportCSV. The other actions return header, map, report, header and menu partials.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Data;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using ZALVOVEL.DAL;
using ZALVOVEL.DAL.Contracts;
using ZALVOVEL.Core;
using ZALVOVEL.Core.Helpers;
using ZALVOVEL.Models;
using ZALVOVEL.Web.Utilities.Filters.Result;

namespace ZALVOVEL.Web.Controllers
{
    [ClickstreamFilter]
    public class ExhibitController : GlobalizationBaseController
    {
        private readonly IDataRetriever DR;
        public ExhibitController(IDataRetriever dr)
        {
            DR = dr;
        }

        public ActionResult Obretec()
        {
            AppSession appSession = (AppSession)Session["AppSession"];
            // The bool model tells the view whether the session sits at the lowest geography
            // level.
            return View("OBRETEC", appSession.IsLowestGeogLevel);
        }

        public ActionResult ObretecCSV(bool reportLevel)
        {
            AppSession appSession = Session["AppSession"] as AppSession;
            Criteria searchCriteria = appSession.CurrentCriteria;
            DataTable dt, infoData;
			string cStr = GlobalizationHelper.GetCurrentCulture();
            string cleanStr, infoStr;
            List<object> pms = new List<object>
            {
                searchCriteria.GeographyId,
                searchCriteria.TimePeriodName,
                searchCriteria.TimePeriodType.ToLower(GlobalizationHelper.GetCurrentCultureInfo()) == "yearly",
                searchCriteria.CompetitorBrandIds,
                searchCriteria.DealerTypeIds,
                cStr
            };
            
            // Order matters: the lowest-level query runs before BrandId is appended and gets six
            // arguments, the higher-level query gets seven, and both paths give the summary query
            // seven.
            if (reportLevel)
            {
                dt = DR.GetDataTable("GetLowestGeoData", pms.ToArray());
                pms.Add(searchCriteria.BrandId);
            }
                
            else
            {
                pms.Add(searchCriteria.BrandId);
                dt = DR.GetDataTable("GetHigherGeoData", pms.ToArray());
            }
                
            infoData = DR.GetDataTable("GetFilterSummaryData", pms.ToArray());
            cleanStr = infoData.Rows[0]["GeographyPath"].ToString();
            // The '>' separators become '-': a path "A > B" with period "Q1" gives the file name
            // "A - B [Q1].csv".
            cleanStr = cleanStr.Replace('>', '-');
            infoStr = cleanStr + " [" + infoData.Rows[0]["TimePeriodName"].ToString() + "]";

            return ExportCSV(dt, infoStr);
        }

        [OutputCache(VaryByParam = "input")]
        private ActionResult ExportCSV(DataTable input, string name)
        {
            MemoryStream stream = AppHelper.ExportStream(input);

            // A null stream from AppHelper.ExportStream sends the user to App/Error instead of a
            // file.
            if (stream == null)
                return RedirectToAction("Error", "App");

            string outputFileName = name + ".csv";
            return File(stream, "text/csv", outputFileName);
        }
        
        public ActionResult GetExhibitHeaderData()
        {
            SqlDAO oSqlDAO = new SqlDAO();
            // Looks up the exhibit name by the request's URL path and current language through
            // SqlDAO directly rather than the injected retriever; only the first row is read, so
            // no match throws.
            DataTable exhibitDataTable = oSqlDAO.ExecStoredProcTable("GetExhibitNameFromUrl", 
                new SqlParameter("@url", Request.Url.AbsolutePath), new SqlParameter("@lang_cd", GlobalizationHelper.GetCurrentCulture()));
            var exhibitName = exhibitDataTable.Rows[0]["exhibitName"].ToString();
            return PartialView("Partial/ExhibitHeader", exhibitName);              
        }

        public ActionResult GetMap()
        {
            return PartialView("Partial/MapWidget");
        }

        public ActionResult GetReport(bool Model)
        {
            // The bool parameter passes straight through as the partial's model.
            return PartialView("Partial/ReportWidget", Model);
        }

        public ActionResult GetHeader()
        {
            return PartialView("_Header");            
        }

        public ActionResult GetMenu()
        {
            return PartialView("_Menu");            
        }
    }
}
