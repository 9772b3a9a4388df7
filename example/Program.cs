// A short tour of the CaldeLor.Core libraries: index and cluster dots, classify values into
// intervals, round-trip a map through protobuf, and save and query an entity on SQLite.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CaldeLor.Core.Mapping.DTO.Model;
using CaldeLor.Core.Mapping.Utility.DataService;
using CaldeLor.Core.Mapping.Utility.Spatial;
using CaldeLor.Core.Persistence.Configuration;
using CaldeLor.Core.Persistence.Configuration.NHibernateConfigurations.Configurations;
using CaldeLor.Core.Persistence.NHibernatePersistence;
using CaldeLor.Core.Utility.Serialization;
using NHibernate.Mapping.ByCode;
using NHibernate.Mapping.ByCode.Conformist;

namespace CaldeLor.Example
{
    /// <summary>
    /// Members are virtual so NHibernate can build proxies of City.
    /// </summary>
    public class City
    {
        public virtual int Id { get; set; }
        public virtual string Name { get; set; }
    }

    public class CityMap : ClassMapping<City>
    {
        public CityMap()
        {
            // Native generation leaves the id to SQLite, so Id gets its value when the city is
            // saved.
            Id(x => x.Id, m => m.Generator(Generators.Native));
            Property(x => x.Name);
        }
    }

    public static class Program
    {
        /// <summary>
        /// Location, MinPoint and MaxPoint are one shared PointDTO, which gives the dot zero-size
        /// bounds.
        /// </summary>
        private static DotDTO Dot(double latitude, double longitude)
        {
            var point = new PointDTO { Latitude = latitude, Longitude = longitude };
            return new DotDTO { Location = point, Bounds = new BoundsDTO { MinPoint = point, MaxPoint = point } };
        }

        public static void Main()
        {
            var layer = new DotLayerDTO { SpatialIndexer = new LinqSpatialIndexer() };
            foreach (var dot in new[] { Dot(40.71, -74.00), Dot(40.73, -73.99), Dot(34.05, -118.24), Dot(-33.87, 151.21) })
            {
                layer.Dots.Add(dot);
            }
            // Index takes ISpatialItem items, hence the cast; it runs once all four dots are in
            // the layer.
            layer.SpatialIndexer.Index(layer.Dots.Cast<ISpatialItem>().ToList());
            // These nested initializers set fields on the points BoundsDTO holds after
            // construction, which throws if they are null; of the four dots, the two near New York
            // and the one at Los Angeles lie inside these ranges, and Sydney does not.
            var usa = new BoundsDTO { MinPoint = { Latitude = 24, Longitude = -125 }, MaxPoint = { Latitude = 50, Longitude = -66 } };
            Console.WriteLine("Dots in the USA box: " + layer.SpatialIndexer.Search(usa).Count);

            var clusters = new SpecifiedHeightWidthDotClusterAlgorithm(new DotComparer()).Cluster(layer.Dots, 4);
            Console.WriteLine("Clusters at zoom 4: " + string.Join(", ", clusters.Select(c => c.Density + " dot(s) at " + c.Location.Latitude.ToString("0.00") + "," + c.Location.Longitude.ToString("0.00"))));

            var areas = new[] { 3.0, 8, 15, 22, 40 }.Select(v => new GeographyDTO { DataValue = v }).ToList();
            Console.WriteLine("Equal intervals: " + string.Join(" ", new EqualInterval().CreateDataIntervals(areas, 3).Select(i => "[" + i.MinValue + "-" + i.MaxValue + "]")));
            Console.WriteLine("Equal observations: " + string.Join(" ", new EqualObservation().CreateDataIntervals(areas, 2).Select(i => "[" + i.MinValue + "-" + i.MaxValue + "]")));

            new MapModelSerializationApplicationInitializer().Initialize();
            var map = new MapDTO();
            map.Layers.Add("dots", layer);
            byte[] bytes = ProtobufHelper.Serialize(map);
            var copy = ProtobufHelper.Deserialize<MapDTO>(bytes);
            // The cast means the layer must come back from protobuf as a DotLayerDTO, not only as
            // its base layer type.
            Console.WriteLine("Map through protobuf: " + bytes.Length + " bytes, " + ((DotLayerDTO)copy.Layers["dots"]).Dots.Count + " dots back");

            // The mapping is named by CityMap's assembly-qualified type name, and the database is
            // a file in the temp folder that is kept between runs.
            var configuration = new SQLiteConfiguration("Data Source=" + Path.Combine(Path.GetTempPath(), "caldelor-example.db") + ";Version=3",
                SessionContext.ThreadStatic, false, new[] { typeof(CityMap).AssemblyQualifiedName });
            using (var repository = new NHibernateRepository(configuration))
            {
                repository.RegenerateSchema();
                repository.BeginUnitOfWork();
                repository.SaveMany(new[] { new City { Name = "New York" }, new City { Name = "Los Angeles" }, new City { Name = "Sydney" } });
                repository.EndUnitOfWork();
                repository.BeginUnitOfWork();
                // ToList runs the query before EndUnitOfWork; all three names contain a lowercase
                // 'e', so whether or not matching ignores case the output is Los Angeles, New
                // York, Sydney, if the table holds only these three.
                Console.WriteLine("Cities with an 'e': " + string.Join(", ", repository.Query<City>().Where(c => c.Name.Contains("e")).OrderBy(c => c.Name).Select(c => c.Name).ToList()));
                repository.EndUnitOfWork();
            }
        }
    }
}
