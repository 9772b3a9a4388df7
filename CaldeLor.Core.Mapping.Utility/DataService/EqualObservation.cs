namespace CaldeLor.Core.Mapping.Utility.DataService
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using CaldeLor.Core.Mapping.DTO.Model;

    /// <summary>
    /// Creates a set of measured data intervals based on an equal data scheme, where the GeographyDTOs' DataValue
    /// range is divided into intervals of equal observations.
    /// </summary>
    public sealed class EqualObservation : IDataIntervalProcessor
    {
        /// <summary>
        /// Creates a collection of DataIntervals that wrap a collection of GeographyDTOs.
        /// </summary>
        /// <param name="geographies">Collection of GeographyDTOs.</param>
        /// <param name="numberOfIntervals">The number of intervals that should be applied to the range of values.</param>
        /// <returns>A collection of DataIntervals based on a quantile scheme.</returns>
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

            int distinctCount = geographies.Select<GeographyDTO, double>(geography => geography.DataValue).Distinct().Count();
            // There can never be more bands than distinct values, so with 3 distinct values and 5
            // requested only 3 bands are made.
            numberOfIntervals = distinctCount < numberOfIntervals ? distinctCount : numberOfIntervals;
            // Integer division truncates, for example 7 distinct values in 3 bands gives 2 per
            // band and index groups 0-1, 2-3, 4-5 and 6. The extra trailing group is handled
            // below.
            int observationsPerRange = distinctCount / numberOfIntervals;
            // Values are grouped so that duplicates count once, ordered ascending, numbered by
            // position, and then bucketed by index divided by the per-band count.
            var dataRange = geographies
                .Select(distinctGeography => new { distinctGeography })
                .GroupBy(g => new { g.distinctGeography.DataValue })
                .OrderBy(o => o.Key.DataValue)
                .Select((dataValue, index) => new { dataValue, index })
                .OrderBy(o => o.index)
                .GroupBy(g => g.index / observationsPerRange);

            //// now we have the sets that need to be coverted to DataIntervals of min max

            foreach (var dataRangeGroup in dataRange)
            {
                DataIntervalDTO dataInterval = new DataIntervalDTO { MinValue = dataRangeGroup.Min(geography => geography.dataValue.Key.DataValue), MaxValue = dataRangeGroup.Max(geography => geography.dataValue.Key.DataValue) };

                // Once the requested number of bands exists, any leftover group stretches the last
                // band's MaxValue instead of adding a band. This relies on ToList returning the
                // same DTO instances held in the results.
                if (results.Count == numberOfIntervals)
                {
                    results.ToList()[results.Count - 1].MaxValue = dataInterval.MaxValue;
                }
                else
                {
                    results.Add(dataInterval);
                }
            }

            return results;
        }
    }
}
