namespace CaldeLor.Core.Mapping.Utility.DataService
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using CaldeLor.Core.Mapping.DTO.Model;

    /// <summary>
    /// Creates a set of measured data intervals based on an equal data scheme, where the GeographyDTOs' DataValue
    /// range is divided into intervals of equal size.
    /// </summary>
    public sealed class EqualInterval : IDataIntervalProcessor
    {
        /// <summary>
        /// Creates a collection of DataIntervals that wrap a collection of GeographyDTOs.
        /// </summary>
        /// <param name="geographies">Collection of GeographyDTOs.</param>
        /// <param name="numberOfIntervals">The number of intervals that should be applied to the range of values.</param>
        /// <returns>A collection of DataIntervals.</returns>
        public ICollection<DataIntervalDTO> CreateDataIntervals(ICollection<GeographyDTO> geographies, int numberOfIntervals)
        {
            if (geographies == null)
            {
                throw new ArgumentException("Parameter cannot be null", "geographies");
            }

            if (geographies.Count < 1)
            {
                throw new ArgumentException("Parameter cannot be empty", "geographies");
            }

            if (numberOfIntervals < 1)
            {
                throw new ArgumentException("Parameter cannot be less than 1", "numberOfIntervals");
            }

            ICollection<DataIntervalDTO> results = new List<DataIntervalDTO>();
            double minValue = geographies.ToList()[0].DataValue;
            double maxValue = minValue;
            foreach (GeographyDTO geography in geographies)
            {
                if (geography.DataValue < minValue)
                {
                    minValue = geography.DataValue;
                }

                if (geography.DataValue > maxValue)
                {
                    maxValue = geography.DataValue;
                }
            }

            // Equal widths, for example values from 10 to 50 in 4 intervals, give a width of 10
            // and bands 10-20, 20-30, 30-40 and 40-50.
            double interval = (maxValue - minValue) / numberOfIntervals;

            // The do-while always emits at least one band, so when every value is equal the width
            // is 0 and one band from min to min is returned. Bands are counted and the last ends at
            // the largest value, since widths added up may fall short of it.
            int bands = 0;
            do
            {
                DataIntervalDTO dataInterval = new DataIntervalDTO { MinValue = minValue, MaxValue = ++bands == numberOfIntervals ? maxValue : minValue + interval };
                results.Add(dataInterval);
                minValue += interval;
            } 
            while (minValue < maxValue && bands < numberOfIntervals);

            return results;
        }
    }
}
