using System;

namespace CaldeLor.Core.Utility.Web
{
    /// <summary>
    /// The browser object class implementation.
    /// </summary>
    public sealed class BrowserBO : IBrowserBO
    {
        #region Fields

        /// <summary>
        /// The user agent string.
        /// </summary>
        private string userAgent;

        #endregion

      
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="BrowserBO" /> class.
        /// </summary>
        public BrowserBO()
        {
            // Until a user agent is assigned, all three device flags stay false, so no device type
            // is reported.
            this.userAgent = string.Empty;
            this.IsDesktopDevice = false;
            this.IsMobileDevice = false;
            this.IsTabletDevice = false;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets a value indicating whether this instance is desktop device.
        /// </summary>
        public bool IsDesktopDevice { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance is mobile device.
        /// </summary>
        public bool IsMobileDevice { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance is tablet device.
        /// </summary>
        public bool IsTabletDevice { get; private set; }

        /// <summary>
        /// Gets or sets the user agent string.
        /// </summary>
        /// <value>
        /// The user agent string.
        /// </value>
        public string UserAgent
        {
            get
            {
                return this.userAgent;
            }

            set
            {
                // Null and empty are rejected before anything is stored, so a failed set keeps the
                // previous agent and flags.
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentException("Parameter cannot be empty", "value");
                }

                // The agent is stored as given, and only the local copy is upper-cased for
                // case-insensitive matching.
                this.userAgent = value;

                value = value.ToUpperInvariant();

                // The tablet test must run before the phone test: an Android agent without
                // "MOBILE" is a tablet, and the later list would otherwise classify every Android
                // agent as a phone.
                if (value.Contains("IPAD") || (value.Contains("ANDROID") && !value.Contains("MOBILE")))
                {
                    this.IsDesktopDevice = false;
                    this.IsMobileDevice = false;
                    this.IsTabletDevice = true;
                }
                else if (value.Contains("IPHONE") || value.Contains("IPOD") || value.Contains("ANDROID") ||
                    value.Contains("IEMOBILE") || value.Contains("BLACKBERRY") || value.Contains("WINDOWS CE") ||
                    value.Contains("OPERA MINI") || value.Contains("WEBOS"))
                {
                    // Exactly one flag is true after every successful set, so callers can test any
                    // single flag.
                    this.IsDesktopDevice = false;
                    this.IsMobileDevice = true;
                    this.IsTabletDevice = false;
                }
                else
                {
                    // Any agent that matches no known tablet or phone token counts as a desktop.
                    this.IsDesktopDevice = true;
                    this.IsMobileDevice = false;
                    this.IsTabletDevice = false;
                }
            }
        }

        #endregion
    }
}
