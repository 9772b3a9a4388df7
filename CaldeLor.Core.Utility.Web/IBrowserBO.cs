namespace CaldeLor.Core.Utility.Web
{
    /// <summary>
    /// The browser object interface.
    /// </summary>
    public interface IBrowserBO
    {
        /// <summary>
        /// Gets a value indicating whether this instance is desktop device.
        /// </summary>
        bool IsDesktopDevice { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is mobile device.
        /// </summary>
        bool IsMobileDevice { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is tablet device.
        /// </summary>
        bool IsTabletDevice { get; }

        /// <summary>
        /// Gets or sets the user agent string.
        /// </summary>
        /// <value>
        /// The user agent string.
        /// </value>
        string UserAgent { get; set; }
    }
}
