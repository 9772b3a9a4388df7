using System.Threading;
using System.Globalization;
using System.Web.Mvc;
using System.Web.Optimization;
using ZALVOVEL.Core;
using ZALVOVEL.Core.Helpers;
using ZALVOVEL.Models;

namespace ZALVOVEL.Web.Controllers
{
    public class GlobalizationBaseController : ErrorBaseController
    {
        protected override bool DisableAsyncSupport { get { return true; } }

        /// <summary>
        /// Culture is set before the action runs so views and formatting use it; a session profile
        /// language wins over the browser's first language.
        /// </summary>
        protected override void ExecuteCore()
        {
            string userLanguage;
            // we want to check the app session for a user preferred language
            // otherwise we can get the most preferred language from the browser
            AppSession appSession = (AppSession)HttpContext.Session["AppSession"];
            if (appSession != null && appSession.RequestHeaders != null && !string.IsNullOrEmpty(appSession.RequestHeaders.UserProfileLanguage))
            {
                userLanguage = appSession.RequestHeaders.UserProfileLanguage;
            }
            else
            {
                userLanguage = string.Empty;
            }

           // Without an Accept-Language header UserLanguages is null and the default culture is used.
           if (string.IsNullOrEmpty(userLanguage) && Request.UserLanguages != null)
           {
                userLanguage = Request.UserLanguages[0];
           }

           string cultureLanguage = GlobalizationHelper.GetImplementedCulture(userLanguage);

           Thread.CurrentThread.CurrentCulture = new CultureInfo(cultureLanguage);
           Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture;
 
           base.ExecuteCore(); 
        }
    }
}
