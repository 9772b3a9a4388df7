/*
 * One exhibit's visit count with a free-form geography string, listed under ClickAnalysis.
 */
namespace ZALVOVEL.Models
{
    public class ClickExhibit
    {
        public string ExhibitName { get; set; }
        public string GeoDetails { get; set; }
        public int NumOfVisits { get; set; }
    }
}
