/*
 * Brand and module pair for map registration; either id may be null.
 */
namespace ZALVOVEL.Models
{
    public class MapRegistrationDTO
    {
        public int? BrandId { get; set; }
        public int? AppModuleId { get; set; }
    }
}
