using System.Web;
using System.Web.Mvc;
using ZALVOVEL.Core;

namespace ZALVOVEL.Web.Utilities.Filters.Action
{
    /// <summary>
    /// Brings the session's profile up to date from the current request's profile headers before
    /// the action, and rebuilds the crumb chain when the profile's language changed.
    /// </summary>
    public class EnforceUpdatedProfileFilter : ActionFilterAttribute
    {
        public override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            AppSession appSession = filterContext.HttpContext.Session["AppSession"] as AppSession;
            string language = appSession.RequestHeaders.UserProfileLanguage;
            appSession.RequestHeaders = appSession.GetRequestHeaders(HttpContext.Current.Request);
            if (appSession.RequestHeaders.UserProfileLanguage != language)
            {
                appSession.BuildGeographyCrumbChain(appSession.CurrentCriteria.GeographyId);
            }

            filterContext.HttpContext.Session["AppSession"] = appSession;
        }
    }
}
