/*
 * Declares a single-call contract that turns a map data request DTO into a response DTO.
 */
namespace CaldeLor.Core.Mapping.Utility.DataService
{
    using CaldeLor.Core.Mapping.DTO;
    using CaldeLor.Core.Utility.Serialization;
    
    public interface IMapDataService
    {

        #region Methods

        MapDataServiceResponseDTO Load(MapDataServiceRequestDTO data);

        #endregion

    }

}
