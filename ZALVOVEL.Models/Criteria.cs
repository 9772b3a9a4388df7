/*
 * Filter choices: one brand and geography by int id, competitor brands and dealer types as a
 * single string each, a time period by type and name, and admin geography and date defaults, with
 * dates kept as strings.
 */
namespace ZALVOVEL.Models
{
    public class Criteria
    {
        public int BrandId { get; set; }
        public string CompetitorBrandIds { get; set; }
        public int GeographyId { get; set; }
        public string DealerTypeIds { get; set; }
        public string TimePeriodType { get; set; }
        public string TimePeriodName { get; set; }
        public int AdminGeographyId { get; set; }
        public string AdminDefaultDateRange { get; set; }
        public string AdminStartDate { get; set; }
        public string AdminEndDate { get; set; }
    }
}
