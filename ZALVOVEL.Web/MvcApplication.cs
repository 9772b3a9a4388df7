/*
 * Application_Start runs once per application and Session_Start once per session; both use the
 * container from DependencyInjectionContainerFactory.GetContainer, and the filters later read the
 * session object under the key "AppSession".
 */
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using CaldeLor.Core.Utility.DependencyInjection;
using CaldeLor.Core.Utility.Web;
using Microsoft.Practices.Unity;
using ZALVOVEL.Core;
using ZALVOVEL.DAL.Contracts;

namespace ZALVOVEL.Web
{
    /// <summary>
    /// The site's start: routes, MVC's dependency resolver over the shared container, the
    /// application initializers registered in it, and an AppSession for each new session.
    /// </summary>
    public class MvcApplication : HttpApplication
    {
        protected void Application_Start()
        {
            RouteTable.Routes.MapRoute("Error", "Error", new { controller = "Error", action = "Index" });
            // Routes match in order; Default gives no controller or action defaults, so only id
            // may be left out of a URL.
            RouteTable.Routes.MapRoute("Default", "{controller}/{action}/{id}", new { id = UrlParameter.Optional });

            IUnityContainer container = DependencyInjectionContainerFactory.GetContainer();
            // Concrete classes such as controllers are built by the container even when
            // unregistered; other unregistered types give null, so MVC uses its own default.
            DependencyResolver.SetResolver(
                type => container.IsRegistered(type) || (type.IsClass && !type.IsAbstract) ? container.Resolve(type) : null,
                type => container.ResolveAll(type));

            foreach (IApplicationInitializer initializer in container.ResolveAll<IApplicationInitializer>())
            {
                initializer.Initialize();
            }
        }

        protected void Session_Start()
        {
            var appSession = new AppSession(DependencyInjectionContainerFactory.GetContainer().Resolve<IDataRetriever>());
            appSession.InitializeDefaults(HttpContext.Current);
            Session["AppSession"] = appSession;
        }
    }
}
