namespace CaldeLor.Core.Web.UI.Framework.Models
{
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
