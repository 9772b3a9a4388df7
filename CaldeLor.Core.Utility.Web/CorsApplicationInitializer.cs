/*
 * Sets up CORS for MVC and Web API, then passes both configuration objects to each
 * ICorsInitializer in the shared container so it can add its own rules.
 */
namespace CaldeLor.Core.Utility.Web
{
    using System.Collections.Generic;
    using System.Web.Http;

    using Microsoft.Practices.Unity;

    using Thinktecture.IdentityModel.Http.Cors.Mvc;
    using Thinktecture.IdentityModel.Http.Cors.WebApi;

    using CaldeLor.Core.Utility.DependencyInjection;

    /// <summary>
    /// The cors application initializer class.
    /// </summary>
    public class CorsApplicationInitializer : IApplicationInitializer
    {
        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public void Initialize()
        {
            var mvcConfiguration = MvcCorsConfiguration.Configuration;
            var webApiConfiguration = new WebApiCorsConfiguration();
            // The Web API configuration is registered before any initializer runs; initializers
            // receive this same instance.
            webApiConfiguration.RegisterGlobal(GlobalConfiguration.Configuration);

            IUnityContainer container = DependencyInjectionContainerFactory.GetContainer();
            // Unity's ResolveAll returns named registrations only, so an initializer registered
            // without a name is skipped.
            IEnumerable<object> initializers = container.ResolveAll(typeof(ICorsInitializer));
            foreach (ICorsInitializer initializer in initializers)
            {
                initializer.Initialize(mvcConfiguration, webApiConfiguration);
            }
        }
    }
}
