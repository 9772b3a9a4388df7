/*
 * Carries the parameters for loading a map model by cache key: module, brand, vendor, client name,
 * bounds and zoom level, none of them defaulted.
 */
using CaldeLor.Core.Mapping.DTO.Model;

namespace CaldeLor.Core.Mapping.DTO
{
    public class LoadModelFromCacheRequestDTO
    {
        public int ApplicationModuleId { get; set; }

        public int BrandId { get; set; }

        public BoundsDTO Bounds { get; set; }

        public string CacheKey { get; set; }

        public string ClientName { get; set; }

        public int MappingVendorId { get; set; }

        public int ZoomLevel { get; set; }
    }
}
