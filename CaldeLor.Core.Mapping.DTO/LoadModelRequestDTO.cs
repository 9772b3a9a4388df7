/*
 * Carries module, brand and a data-criteria string for loading a map model; ToString formats all
 * three with the invariant culture, regardless of the current culture.
 */
using System;
using System.Globalization;

namespace CaldeLor.Core.Mapping.DTO
{
    public class LoadModelRequestDTO
    {
        public int ApplicationModuleId { get; set; }

        public int BrandId { get; set; }

        public string DataCriteria { get; set; }

        public string ToString()
        {
            return String.Format(CultureInfo.InvariantCulture, "ApplicationModuleId: {0}, BrandId: {1}, DataCriteria: {2}", ApplicationModuleId, BrandId, DataCriteria);
        }
    }
}
