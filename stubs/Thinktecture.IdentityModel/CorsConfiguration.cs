/*
 * Stand-in for the CORS configuration classes of Thinktecture.IdentityModel, which no package
 * registry serves. It holds only the members this project calls: the shared MVC configuration,
 * and a Web API configuration that puts its CORS handling into an HttpConfiguration.
 */
using System.Net.Http;
using System.Web.Http;

namespace Thinktecture.IdentityModel.Http.Cors.Mvc
{
    public class MvcCorsConfiguration
    {
        private static readonly MvcCorsConfiguration configuration = new MvcCorsConfiguration();

        public static MvcCorsConfiguration Configuration
        {
            get { return configuration; }
        }
    }
}

namespace Thinktecture.IdentityModel.Http.Cors.WebApi
{
    public class WebApiCorsConfiguration
    {
        /// <summary>
        /// Every request of that configuration then passes through this configuration's handler.
        /// </summary>
        public void RegisterGlobal(HttpConfiguration httpConfiguration)
        {
            httpConfiguration.MessageHandlers.Add(new CorsMessageHandler(this));
        }
    }

    /// <summary>
    /// The handler that a Web API configuration gets from RegisterGlobal; with no CORS rules
    /// configured it adds no CORS headers.
    /// </summary>
    public class CorsMessageHandler : DelegatingHandler
    {
        public CorsMessageHandler(WebApiCorsConfiguration configuration)
        {
            Configuration = configuration;
        }

        public WebApiCorsConfiguration Configuration { get; private set; }
    }
}
