namespace CaldeLor.Core.Utility.Web
{
    /// <summary>
    /// The interface for application initializers that implements have to be registered in a DI container with a registration name corresponding to the application initializer they calls.
    /// </summary>
    public interface IApplicationInitializer
    {
        /// <summary>
        /// Initializes this instance.
        /// </summary>
        void Initialize();
    }
}
