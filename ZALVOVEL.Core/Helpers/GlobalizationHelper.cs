/*
 * Maps requested culture names onto the cultures the application supports, and gives culture-based
 * formatting helpers. The static constructor loads two semicolon-separated app settings:
 * ValidCultures, the names that are accepted, and CulturesImplemented, the names actually
 * supported. The first implemented culture is the default. The other helpers read the current
 * thread's culture.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Web.Configuration;

namespace ZALVOVEL.Core.Helpers
{
    public static class GlobalizationHelper
    {
        private static readonly IList<string> _validCultures;
        private static readonly IList<string> _cultures;

        /// <summary>
        /// Empty names and names not in ValidCultures fall back to the default. An exact
        /// case-insensitive match among the implemented cultures returns the name as it was passed
        /// in, keeping its casing. Otherwise, the first implemented culture that begins with the
        /// same two-letter language is returned. For example, with "en-US;fr-FR" implemented,
        /// "fr-BE" (if valid) gives "fr-FR". With no language match, the default is returned.
        /// </summary>
        public static string GetImplementedCulture(string name)
        {
            if (string.IsNullOrEmpty(name))
                return GetDefaultCulture(); 

			if (_validCultures.Where(c => c.Equals(name, System.StringComparison.InvariantCultureIgnoreCase)).Count() == 0)
                return GetDefaultCulture();

            if (_cultures.Where(c => c.Equals(name, System.StringComparison.InvariantCultureIgnoreCase)).Count() > 0)
                return name;

            string langName = GetNeutralCulture(name);

			// StartsWith here is case-sensitive, unlike the two lookups above, and the list order
			// decides which culture wins.
			foreach (string culture in _cultures)
				if (culture.StartsWith(langName))
					return culture;

            return GetDefaultCulture();
        }

        static GlobalizationHelper()
        {
            _validCultures = WebConfigurationManager.AppSettings["ValidCultures"].Split(';').ToList();
            _cultures = WebConfigurationManager.AppSettings["CulturesImplemented"].Split(';').ToList();
        }
        
        public static string GetDefaultCulture()
        {
            return _cultures[0];
        }

        public static string GetCurrentCulture()
        {
            return Thread.CurrentThread.CurrentCulture.Name;
        }

        public static string GetCurrentNeutralCulture()
        {
            return GetNeutralCulture(Thread.CurrentThread.CurrentCulture.Name);
        }

        /// <summary>
        /// Takes the first two characters, so "de-AT" gives "de". Names shorter than two characters
        /// are returned unchanged.
        /// </summary>
        public static string GetNeutralCulture(string name)
        {
            if (name.Length < 2)
                return name;

            return name.Substring(0, 2);
        }

        /// <summary>
        /// Starts from the current culture's short date pattern, and pads the two listed patterns
        /// to two-digit month and day. For example, 3/7/2021 becomes 03/07/2021. All other patterns
        /// are returned as they are.
        /// </summary>
        public static string GetCustomDateFormat()
        {
            CultureInfo currentCultureInfo = new CultureInfo(GetCurrentCulture());
            string strShortDatePattern = currentCultureInfo.DateTimeFormat.ShortDatePattern;
            //For yyyy/M/d and M/d/yyyy patterns use two-digit month and day
            switch (strShortDatePattern)
            {
                case "yyyy/M/d":
                    strShortDatePattern = "yyyy/MM/dd";
                    break;
                case "M/d/yyyy":
                    strShortDatePattern = "MM/dd/yyyy";
                    break;
            }
            return strShortDatePattern;
        }

        public static bool IsMetric()
        {
            RegionInfo currentRegionInfo = new RegionInfo(GetCurrentCulture());
            return currentRegionInfo.IsMetric;
        }

        public static CultureInfo GetCurrentCultureInfo()
        {
            return new CultureInfo(GetCurrentCulture());
        }

        /// <summary>
        /// Persisted values are parsed and formatted with the invariant culture so they read the
        /// same whatever the user's culture. Values for display use the current thread culture.
        /// </summary>
        public static CultureInfo GetFormatProvider(bool isFromPersistentLayer = true)
        {
            if (isFromPersistentLayer)
                return CultureInfo.InvariantCulture;
            else return GetCurrentCultureInfo();
        }
    }
}
