namespace CaldeLor.Core.Web.UI.Framework.Models
{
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
}
