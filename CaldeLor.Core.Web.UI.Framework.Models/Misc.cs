/*
 * Reads the client and application theme names from the appSettings section of the site's root
 * web.config and keeps them in static fields, so later calls skip the configuration read. A
 * missing key or unreadable configuration surfaces as an InvalidOperationException that carries
 * the original error as its inner exception. The remaining classes are plain property bags for
 * page tabs, report headers and export options; they hold whatever is assigned and do no checking
 * of their own.
 */
using System;
using System.Configuration;
using System.Collections.Generic;
using System.Web;
using System.Web.Configuration;
using System.Web.UI;
using System.Web.UI.HtmlControls;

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

    /// <summary>
    /// Class to reflect a Tab html element.
    /// It should be used to populate the UiTabList.
    /// UiTabList should then be passed to the tabs.cshtml Url.Action()
    /// </summary>
    public class UiTab
    {
        /// <summary>
        /// Every UiTab property simply stores and returns its value; nulls and empty strings are
        /// accepted, so a view that renders these must tolerate them.
        /// </summary>
        private string _text;
        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        private string _id;
        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        private bool _hasBackgroundContainer;
        public bool HasBackgroundContainer
        {
            get { return _hasBackgroundContainer; }
            set { _hasBackgroundContainer = value; }
        }

        private string _cshtmlPartialPath;
        public string CshtmlPartialPath
        {
            get { return _cshtmlPartialPath; }
            set { _cshtmlPartialPath = value; }
        }

        /// <summary>
        /// Typed as object, so any model can ride along with the partial path, and the consumer
        /// must cast it back to the type it expects.
        /// </summary>
        private object _model;
        public object Model
        {
            get { return _model; }
            set { _model = value; }
        }
    }

    /// <summary>
    /// Class to reflect a Report Header html element.
    /// It should be used to populate the UiReportheader Model.
    /// UiReportHeader should then be passed to the reportHeader.cshtml partial Url.Action()
    /// </summary>
    public class UiReportHeader
    {
        private string _title;
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        /// <summary>
        /// This flag is independent of HelpLinkHref and HelpLinkTitle; setting it does not require
        /// or check that those are filled.
        /// </summary>
        private bool _hasHelpLink;
        public bool HasHelpLink
        {
            get { return _hasHelpLink; }
            set { _hasHelpLink = value; }
        }

        private string _helpLinkHref;
        public string HelpLinkHref
        {
            get { return _helpLinkHref; }
            set { _helpLinkHref = value; }
        }

        private string _helpLinkTitle;
        public string HelpLinkTitle
        {
            get { return _helpLinkTitle; }
            set { _helpLinkTitle = value; }
        }

        /// <summary>
        /// The list starts as null rather than empty, so code must assign a list before adding
        /// options or checking its count.
        /// </summary>
        private List<UiReportHeaderExportOption> _exportOptions;
        public List<UiReportHeaderExportOption> ExportOptions
        {
            get { return _exportOptions; }
            set { _exportOptions = value; }
        }
    }

    /// <summary>
    /// Class to reflect an Export html element within a Report Header
    /// It should be used to populate the UiReportHeaderExportOption model.
    /// UiReportHeader should then be passed to the reportHeader.cshtml partial Url.Action()
    ///    as this is reflected in an html array of elements in the report Header element
    /// </summary>
    public class UiReportHeaderExportOption
    {
        /// <summary>
        /// Type, Action and Text are free strings with no validation, so any value set here is kept
        /// exactly as given.
        /// </summary>
        private string _type;
        public string Type
        {
            get { return _type; }
            set { _type = value; }
        }

        private string _action;
        public string Action
        {
            get { return _action; }
            set { _action = value; }
        }

        private string _text;
        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }
    }
}
