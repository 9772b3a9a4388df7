/*
 * Carries one criteria's configuration: default, minimum and maximum values, date resolution and a
 * range flag. All of them, even IsRange, are strings, so callers parse them, and nothing here
 * checks that MinValue lies below MaxValue.
 */
namespace ZALVOVEL.Models
{
    public class CriteriaConfigDTO
    {
        /// <summary>
        /// DefaultValues
        /// </summary>
        public string DefaultValues { get; set; }
       
        /// <summary>
        /// MinValue
        /// </summary>
        public string MinValue { get; set; }

        /// <summary>
        /// MaxValue
        /// </summary>
        public string MaxValue { get; set; }

        /// <summary>
        /// DateResolution
        /// </summary>
        public string DateResolution { get; set; }

        /// <summary>
        /// IsRange
        /// </summary>
        public string IsRange { get; set; }
    }
}
