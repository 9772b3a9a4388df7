/*
 * Carries the data-criteria string of a map data request.
 */
namespace CaldeLor.Core.Mapping.DTO
{
    public class MapDataServiceRequestDTO
    {
        public string DataCriteria { get; set; }
    }
}
