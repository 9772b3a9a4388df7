using System.Collections.Generic;

namespace CaldeLor.Core.Web.UI.Framework.Models
{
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
}
