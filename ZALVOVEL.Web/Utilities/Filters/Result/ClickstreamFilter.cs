using System.Web.Mvc;
using ZALVOVEL.Core;
using ZALVOVEL.DAL;

namespace ZALVOVEL.Web.Utilities.Filters.Result
{
    /// <summary>
    /// Records a page visit once its result has run: the profile's user id, the page's URL path, the
    /// current geography and the session. Child actions are not visits.
    /// </summary>
    public class ClickstreamFilter : ActionFilterAttribute
    {
        public override void OnResultExecuted(ResultExecutedContext filterContext)
        {
            AppSession appSession = filterContext.HttpContext.Session["AppSession"] as AppSession;
            if (filterContext.IsChildAction)
            {
                return;
            }

            new ClickAnalysisRepository().Log(
                appSession.RequestHeaders.UserProfileUID,
                filterContext.HttpContext.Request.Url.AbsolutePath,
                appSession.CurrentCriteria.GeographyId.ToString(),
                filterContext.HttpContext.Session.SessionID);
        }
    }
}
