namespace CaldeLor.Core.Utility.Web
{
    using Thinktecture.IdentityModel.Http.Cors.Mvc;
    using Thinktecture.IdentityModel.Http.Cors.WebApi;

    /// <summary>
    /// The interface for cors initializers that implements have to be registered in a DI container with a registration name corresponding to the cors configuration they calls.
    /// </summary>
    public interface ICorsInitializer
    {
        /// <summary>
        /// Initializes the specified mvc configuration.
        /// </summary>
        /// <param name="mvcConfiguration">The mvc configuration.</param>
        /// <param name="webApiConfiguration">The web api configuration.</param>
        void Initialize(MvcCorsConfiguration mvcConfiguration, WebApiCorsConfiguration webApiConfiguration);
    }
}
