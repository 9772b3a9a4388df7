/*
 * Holds a criteria application function id together with two lists of time period strings, one
 * yearly and one quarterly.
 */
using System.Collections.Generic;

namespace ZALVOVEL.Models
{
    public class Obretec
    {
        public int CriteriaApplicationFunctionId { get; set; }

        public List<string> YearlyTimePeriods { get; set; }

        public List<string> QuarterlyTimePeriods { get; set; }
    }
}
