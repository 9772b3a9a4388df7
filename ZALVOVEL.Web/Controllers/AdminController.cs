/*
 * Admin pages guarded by the User Management_Administrator role: a user audit view, a brand logo
 * upload that saves PNG files into the site's brand_logos folder, and a click analysis report
 * built from the criteria in the session's AppSession. UserManagement has no role attribute and
 * only redirects to an external utility site named in app settings.
 */
using ZALVOVEL.Core;
using ZALVOVEL.Core.Helpers;
using ZALVOVEL.DAL;
using ZALVOVEL.Models;
using ZALVOVEL.Web.Utilities;
using ZALVOVEL.Web.Utilities.Filters.Result;
using System;
using System.IO;
using System.Web;
using System.Web.Configuration;
using System.Web.Hosting;
using System.Web.Mvc;

namespace ZALVOVEL.Web.Controllers
{
    [ClickstreamFilter]
    public class AdminController : GlobalizationBaseController
    {
        private ClickAnalysisRepository _clickRepo = new ClickAnalysisRepository();

        [AuthorizeUserRole(RoleName = "User Management_Administrator")]
        public ActionResult UserAudit()
        {
            return View();
        }

        [AuthorizeUserRole(RoleName = "User Management_Administrator")]
        [HttpGet]
        public ActionResult UploadBrandImages()
        {
            return View();
        }

        /// <summary>
        /// ActionName makes this the POST handler for the UploadBrandImages URL, while the GET
        /// action above renders the empty form.
        /// </summary>
        [ActionName("UploadBrandImages")]
        [HttpPost]
        [AuthorizeUserRole(RoleName = "User Management_Administrator")]
        public ActionResult UploadingImages()
        {
            int filesSuccess = 0;
            // Only files ending in .png that SaveUploadedFile saves are counted.
            for (int i = 0; i < Request.Files.Count; i++)
            {
                // Lowercasing makes the extension check case-insensitive; SaveUploadedFile then
                // also requires an image content type.
                bool isImage = Request.Files[i].FileName.ToLower().EndsWith(".png");
                if (isImage && SaveUploadedFile(Request.Files[i], "~/Content/themes/apps/ZALVOVEL/images/brand_logos"))
                {
                    filesSuccess++;
                }
            }
            // The number of saved files becomes the view's model.
            return View(filesSuccess);
        }

        /// <summary>
        /// Saves under the original file name, so an upload with the same name overwrites the
        /// existing logo. Returns false for an empty or non-image file, which is not saved.
        /// </summary>
        public static bool SaveUploadedFile(HttpPostedFileBase fileBase, string fileSaveLocation)
        {
            // MapPath turns the app-relative folder into a physical path on the server.
            var saveLocation = HostingEnvironment.MapPath(fileSaveLocation);
            // if the uploaded file has a content size, we know the file is not empty
            if (fileBase.ContentLength > 0)
            {
                if (fileBase.ContentType.Contains("image"))
                {
                    // GetFileName keeps only the last segment of the client-supplied name,
                    // dropping any directory part sent with it.
                    var fileName = Path.GetFileName(fileBase.FileName);
                    // Path.Combine with a single argument returns it unchanged, so the backslash
                    // separator comes from the concatenation.
                    var path = Path.Combine(saveLocation + "\\" + fileName);
                    fileBase.SaveAs(path);
                    return true;
                }
            }
            return false;
        }
        
        [AuthorizeUserRole(RoleName = "User Management_Administrator")]
        public ActionResult ClickAnalysis()
        {
            // A missing AppSession makes the next line throw a NullReferenceException.
            AppSession appSession = Session["AppSession"] as AppSession;
            Criteria searchCriteria = appSession.CurrentCriteria;
            string lang_cd = GlobalizationHelper.GetCurrentCulture();
            string defaultRange = searchCriteria.AdminDefaultDateRange;
            string format = GlobalizationHelper.GetCustomDateFormat();
            string startDate, endDate;
            // AdminDefaultDateRange holds a start and an end date joined by a comma: the text
            // before the first comma becomes the start and the rest the end, each reformatted in
            // the current culture's custom date format. Without a comma IndexOf returns -1 and
            // Substring throws.
            var pos = defaultRange.IndexOf(',');
            startDate = DateTime.Parse(defaultRange.Substring(0, pos)).ToString(format, GlobalizationHelper.GetCurrentCultureInfo());
            endDate = DateTime.Parse(defaultRange.Substring(pos + 1)).ToString(format, GlobalizationHelper.GetCurrentCultureInfo());
            ViewBag.dateDisplay = startDate + " - " + endDate;
            ViewBag.geoPath = _clickRepo.GetGeoSelected(searchCriteria.AdminGeographyId, lang_cd);
            return View(_clickRepo.GetAllByCriteria(searchCriteria, lang_cd));
        }

        public ActionResult UserManagement()
        {
            return Redirect(WebConfigurationManager.AppSettings["UtilityUrl"] + "/usm");
        }
    }
}
