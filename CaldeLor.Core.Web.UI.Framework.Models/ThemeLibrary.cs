/*
 * Reads the client and application theme names from the appSettings section of the site's root
 * web.config and keeps them in static fields, so later calls skip the configuration read. A
 * missing key or unreadable configuration surfaces as an InvalidOperationException that carries
 * the original error as its inner exception.
 */
using System;
using System.Configuration;
using System.Web.Configuration;

namespace CaldeLor.Core.Web.UI.Framework.Models
{
    /// <summary>
    /// helper class that enables the user to easily manage themes.
    /// </summary>
    public static class ThemeLibrary
    {
        #region class variables

        /// <summary>
        /// this is an obvious point of failure so we will
        /// use this class variable just to increase performance a little bit.
        /// </summary>
        private static string clientTheme;
        /// <summary>
        /// Holds the cached application theme; like clientTheme it is static, so one value serves
        /// every request in the application domain until it is restarted.
        /// </summary>
        private static string appTheme;

        #endregion

        #region public methods

        /// <summary>
        /// This method simply helps the calling filter retrieve the client theme.
        /// This particular method will save us on having to constantly look the variable up
        /// in the web.config when it doesn't change once it gets loaded the first time.
        /// </summary>
        public static string GetClientTheme()
        {
            // The cache test uses IsNullOrEmpty, so a key configured with an empty value is never
            // kept, and every call opens the configuration file again.
            if (string.IsNullOrEmpty(clientTheme))
            {
                try
                {
                    // The path "~" opens the configuration at the application root rather than a
                    // subfolder's web.config.
                    System.Configuration.Configuration configuration = WebConfigurationManager.OpenWebConfiguration("~");
                    AppSettingsSection appSection = (AppSettingsSection) configuration.GetSection("appSettings");
                    // If the key is absent, for example spelled "Client" instead of "ClientTheme",
                    // the indexer yields null and reading Value throws the NullReferenceException
                    // handled below.
                    clientTheme = appSection.Settings["ClientTheme"].Value;
                }
                catch (ConfigurationErrorsException configEx)
                {
                    // Both failure kinds are rethrown as InvalidOperationException, so callers
                    // only need to catch one type, and the cause is kept as the inner exception.
                    throw new InvalidOperationException("The client theme was not set up in the web config correctly.", configEx);
                }
                catch (NullReferenceException nullRefEx) // handling specific because the key could easily be misnamed, e.g. as 'Client'
                {
                    throw new InvalidOperationException("The client theme was not set up in the web config correctly.", nullRefEx);
                }
            }

            // After the first successful read with a non-empty value, this returns the cached
            // string without touching configuration.
            return clientTheme;
        }

        /// <summary>
        /// This method simply helps the calling filter retrieve the application theme.
        /// This particular method will save us on having to constantly look the variable up
        /// in the web.config when it doesn't change once it gets loaded the first time.
        /// </summary>
        public static string GetAppTheme()
        {
            if (string.IsNullOrEmpty(appTheme))
            {
                try
                {
                    System.Configuration.Configuration configuration = WebConfigurationManager.OpenWebConfiguration("~");
                    AppSettingsSection appSection = (AppSettingsSection)configuration.GetSection("appSettings");
                    // Same lookup as GetClientTheme but for the "AppTheme" key; the two caches are
                    // filled independently, so reading one theme never loads the other.
                    appTheme = appSection.Settings["AppTheme"].Value;
                }
                catch (ConfigurationErrorsException configEx)
                {
                    throw new InvalidOperationException("The application theme was not set up in the web config correctly.", configEx);
                }
                catch (NullReferenceException nullRefEx) // handling specific because the key could easily be misnamed
                {
                    throw new InvalidOperationException("The application theme was not set up in the web config correctly.", nullRefEx);
                }
            }
            return appTheme;
        }

        #endregion

    }
}
