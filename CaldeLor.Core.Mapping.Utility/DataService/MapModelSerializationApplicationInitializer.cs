/*
 * Registers the map model and data service response types with the protobuf-net RuntimeTypeModel
 * held by ProtobufHelper. Initialize runs two registration steps, each guarded by an IsRegistered
 * check on one marker type so that a repeated call returns early. Interfaces and base classes are
 * added with their numbered sub-types, and each concrete type is added with numbered members named
 * by string. Those numbers are the wire identities, so changing or reusing one makes earlier
 * serialized data read wrongly.
 */
namespace CaldeLor.Core.Mapping.Utility.DataService
{
    using System.Diagnostics.CodeAnalysis;
    using CaldeLor.Core.Mapping.DTO;
    using CaldeLor.Core.Mapping.DTO.Model;
    using CaldeLor.Core.Mapping.Utility.Spatial;
    using CaldeLor.Core.Utility.Serialization;
    using CaldeLor.Core.Utility.Web;

    /// <summary>
    /// The class used to configure Protobuf for the Core.Mapping.DTO builtin system for the Map Model types.
    /// </summary>
    [SuppressMessage(
        "StyleCop.CSharp.DocumentationRules",
        "SA1650:ElementDocumentationMustBeSpelledCorrectly",
        Justification = "Protobuf is the name of an included 3rd Party library.")]
    public class MapModelSerializationApplicationInitializer : IApplicationInitializer
    {
        /// <summary>
        /// Initializes the application.
        /// </summary>
        public void Initialize()
        {
            MapModelProtobufRegistration();
            // This step has its own guard, so it still runs when the map model types were already
            // registered.
            DataServiceResponseProtobufRegistration();
        }

        /// <summary>
        /// Registers Protobuf for the Map Model class.
        /// </summary>
        [SuppressMessage(
            "StyleCop.CSharp.DocumentationRules",
            "SA1650:ElementDocumentationMustBeSpelledCorrectly",
            Justification = "Protobuf is the name of an included 3rd Party library.")]
        private static void MapModelProtobufRegistration()
        {
            // MapDTO stands as the marker for this whole group: once it is in the model, every
            // type below is taken as already registered and nothing is added again.
            if (ProtobufHelper.IsRegistered(typeof(MapDTO)))
            {
                return;
            }

            // Passing false skips protobuf-net's default member inference, so the interface has no
            // members of its own. Only the listed sub-types, tagged 1 to 3, can be written or read
            // through an ISpatialIndexer reference, and a new implementation needs an unused tag
            // here.
            ProtobufHelper.RuntimeTypeModel.Add(typeof(ISpatialIndexer), false)
                .AddSubType(1, typeof(LinqSpatialIndexer))
                .AddSubType(2, typeof(ParallelLinqSpatialIndexer))
                .AddSubType(3, typeof(ManualSpatialIndexer));

            // Members are given by name, so the string must match a member of the class; renaming
            // that member breaks this registration at run time rather than at compile time.
            ProtobufHelper.RuntimeTypeModel.Add(typeof(LinqSpatialIndexer), true)
                .Add(1, "spatialItems");

            ProtobufHelper.RuntimeTypeModel.Add(typeof(ParallelLinqSpatialIndexer), true)
                .Add(1, "spatialItems");

            ProtobufHelper.RuntimeTypeModel.Add(typeof(ManualSpatialIndexer), true)
                .Add(1, "spatialItems");

            // ShapeDTO is sub-type 4 of ISpatialItem and RingDTO is in turn sub-type 1 of
            // ShapeDTO, so a ring held as an ISpatialItem is written through both levels.
            ProtobufHelper.RuntimeTypeModel.Add(typeof(ISpatialItem), false)
                .AddSubType(1, typeof(DealerDTO))
                .AddSubType(2, typeof(DotDTO))
                .AddSubType(3, typeof(GeographyDTO))
                .AddSubType(4, typeof(ShapeDTO));

            ProtobufHelper.RuntimeTypeModel.Add(typeof(ShapeDTO), false)
                .AddSubType(1, typeof(RingDTO));

            // Each concrete layer registered below carries a SpatialIndexer member, which is
            // serialized through the ISpatialIndexer sub-type table above.
            ProtobufHelper.RuntimeTypeModel.Add(typeof(LayerDTO), false)
                .AddSubType(1, typeof(DataLayerDTO))
                .AddSubType(2, typeof(DealerLayerDTO))
                .AddSubType(3, typeof(DotLayerDTO))
                .AddSubType(4, typeof(GeographyLayerDTO))
                .AddSubType(5, typeof(ShapeLayerDTO));

            ProtobufHelper.RuntimeTypeModel.Add(typeof(BoundsDTO), true)
                .Add(1, "MinPoint")
                .Add(2, "MaxPoint");

            ProtobufHelper.RuntimeTypeModel.Add(typeof(DataIntervalDTO), true)
                .Add(1, "MinValue")
                .Add(2, "MaxValue");

            ProtobufHelper.RuntimeTypeModel.Add(typeof(DataLayerDTO), true)
                .Add(1, "Data")
                .Add(2, "SpatialIndexer");

            ProtobufHelper.RuntimeTypeModel.Add(typeof(DatumDTO), true)
                .Add(1, "Attributes")
                .Add(2, "DataValue")
                .Add(3, "GeometryId");

            ProtobufHelper.RuntimeTypeModel.Add(typeof(DealerDTO), true)
                .Add(1, "Attributes")
                .Add(2, "Bounds")
                .Add(3, "DealerId")
                .Add(4, "DisplayName")
                .Add(5, "Outlets");

            ProtobufHelper.RuntimeTypeModel.Add(typeof(DealerLayerDTO), true)
                .Add(1, "Dealers")
                .Add(2, "SpatialIndexer");

            ProtobufHelper.RuntimeTypeModel.Add(typeof(DotDTO), true)
                .Add(1, "Attributes")
                .Add(2, "Bounds")
                .Add(3, "Density")
                .Add(4, "Location");

            ProtobufHelper.RuntimeTypeModel.Add(typeof(DotLayerDTO), true)
                .Add(1, "Dots")
                .Add(2, "IsRandomized")
                .Add(3, "SpatialIndexer");

            ProtobufHelper.RuntimeTypeModel.Add(typeof(GeographyDTO), true)
                .Add(1, "Attributes")
                .Add(2, "Bounds")
                .Add(3, "DataValue")
                .Add(4, "DisplayName")
                .Add(5, "EncodedGeometry")
                .Add(6, "GeometryId");

            ProtobufHelper.RuntimeTypeModel.Add(typeof(GeographyLayerDTO), true)
                .Add(1, "Geographies")
                .Add(2, "SpatialIndexer")
                .Add(3, "UseDataIntervals");

            // Members are identified on the wire by these numbers, not by names: reordering the
            // Add calls is harmless, but renumbering one breaks reading maps serialized before.
            ProtobufHelper.RuntimeTypeModel.Add(typeof(MapDTO), true)
                .Add(1, "Bounds")
                .Add(2, "DataIntervals")
                .Add(3, "DotRatio")
                .Add(4, "Expiration")
                .Add(5, "Layers")
                .Add(6, "MaxDots");

            ProtobufHelper.RuntimeTypeModel.Add(typeof(OutletDTO), true)
                .Add(1, "OutletId")
                .Add(2, "Location")
                .Add(3, "Attributes");

            ProtobufHelper.RuntimeTypeModel.Add(typeof(PointDTO), true)
                .Add(1, "Latitude")
                .Add(2, "Longitude");

            ProtobufHelper.RuntimeTypeModel.Add(typeof(RingDTO), true)
                .Add(1, "Attributes")
                .Add(2, "Bounds")
                .Add(3, "InnerRadius")
                .Add(4, "IsMetric")
                .Add(5, "Location")
                .Add(6, "OuterRadius");

            ProtobufHelper.RuntimeTypeModel.Add(typeof(ShapeLayerDTO), true)
                .Add(1, "Shapes")
                .Add(2, "SpatialIndexer");
        }

        /// <summary>
        /// Registers Protobuf for the Map Model's Data Service Response classes.
        /// </summary>
        private static void DataServiceResponseProtobufRegistration()
        {
            if (ProtobufHelper.IsRegistered(typeof(MapDataServiceResponseDTO)))
            {
                return;
            }

            ProtobufHelper.RuntimeTypeModel.Add(typeof(MapDataServiceResponseDTO), true)
                .Add(1, "Map")
                .Add(2, "ErrorMessage");

            ProtobufHelper.RuntimeTypeModel.Add(typeof(MessageResponseDTO), true)
                .Add(1, "IsError")
                .Add(2, "Message");
        }
    }
}
