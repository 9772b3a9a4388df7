/*
 * Sends any request for an action the controller lacks to the error page, ending the request
 * without throwing.
 */
using System.Web;
using System.Web.Mvc;

namespace ZALVOVEL.Web.Controllers
{
    [HandleError]
    public class ErrorBaseController : Controller
    {
         protected override void HandleUnknownAction(string actionName)
         {
              Response.Redirect("~/Error", false);
              ControllerContext.HttpContext.ApplicationInstance.CompleteRequest();
         }
    }
}
