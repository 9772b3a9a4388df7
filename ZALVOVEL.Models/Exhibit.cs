/*
 * Exhibit record holding an id, a display name, a link and a description.
 */
namespace ZALVOVEL.Models
{
    public class Exhibit
    {
        public int ExhibitId { get; set; }
        public string ExhibitName { get; set; }
        public string ExhibitUrl { get; set; }
        public string ExhibitDescription { get; set; }
    }
}
