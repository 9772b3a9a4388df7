using System.Web.Mvc;

namespace ZALVOVEL.Web.Controllers
{
    /// <summary>
    /// ~/Error, where ErrorBaseController sends unknown actions.
    /// </summary>
    public class ErrorController : Controller
    {
        public ActionResult Index()
        {
            return View("Error");
        }
    }
}
