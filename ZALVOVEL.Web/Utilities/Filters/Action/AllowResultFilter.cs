using System.Text.RegularExpressions;
using System.Web.Mvc;

namespace ZALVOVEL.Web.Utilities.Filters.Action
{
    /// <summary>
    /// Lets a child action render only on a page whose controller and action match ControllerRegEx
    /// and ActionRegEx (case aside); on any other page it renders nothing.
    /// </summary>
    public class AllowResultFilter : ActionFilterAttribute
    {
        public string ControllerRegEx { get; set; }

        public string ActionRegEx { get; set; }

        public override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            ViewContext page = filterContext.ParentActionViewContext;
            if (!IsMatch(page.RouteData.GetRequiredString("controller"), ControllerRegEx)
                || !IsMatch(page.RouteData.GetRequiredString("action"), ActionRegEx))
            {
                filterContext.Result = new EmptyResult();
            }
        }

        private static bool IsMatch(string name, string pattern)
        {
            return Regex.IsMatch(name, "^(?:" + pattern + ")$", RegexOptions.IgnoreCase);
        }
    }
}
