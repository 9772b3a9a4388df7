/*
 * Exercises the mapping model and its helpers: cloning and validating a layered map, ring bounds
 * that wrap at the date line, the three spatial indexers, dot clustering with the pixel projection
 * beneath it, data-interval classification, bounds merging and a protobuf round trip. The static
 * helpers build points, single-point dots and a sample map holding one layer of each kind over a
 * mix of indexers. Each test builds fresh objects, so the protobuf registration kept by the static
 * ProtobufHelper is the only state that can pass between tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldeLor.Core.Mapping.DTO.Model;
using CaldeLor.Core.Mapping.Utility;
using CaldeLor.Core.Mapping.Utility.DataService;
using CaldeLor.Core.Mapping.Utility.Spatial;
using CaldeLor.Core.Utility.Serialization;
using Xunit;

namespace ZALVOVEL.Tests
{
    public class MappingTests
    {
        internal static PointDTO Point(double latitude, double longitude)
        {
            return new PointDTO { Latitude = latitude, Longitude = longitude };
        }

        internal static DotDTO Dot(double latitude, double longitude)
        {
            // A dot's bounds collapse onto its own location, so spatial searches treat it as a
            // point.
            return new DotDTO { Location = Point(latitude, longitude), Bounds = new BoundsDTO { MinPoint = Point(latitude, longitude), MaxPoint = Point(latitude, longitude) } };
        }

        internal static MapDTO Map()
        {
            var map = new MapDTO { DotRatio = 2, MaxDots = 10 };
            var dots = new DotLayerDTO { SpatialIndexer = new LinqSpatialIndexer() };
            dots.Dots.Add(Dot(10, 20));
            dots.Dots.Add(Dot(11, 21));
            // Only the dot layer is indexed; the other layers hold indexers that have seen no
            // items, and the map still validates.
            dots.SpatialIndexer.Index(dots.Dots.Cast<ISpatialItem>().ToList());
            map.Layers.Add("dots", dots);
            var dealer = new DealerDTO { DealerId = 7, DisplayName = "Dealer", Bounds = new BoundsDTO { MaxPoint = Point(1, 1) } };
            dealer.Outlets.Add(new OutletDTO { OutletId = 3, Location = Point(0.5, 0.5) });
            var dealers = new DealerLayerDTO { SpatialIndexer = new ManualSpatialIndexer() };
            dealers.Dealers.Add(dealer);
            map.Layers.Add("dealers", dealers);
            // The layers mix all three indexer types.
            var geographies = new GeographyLayerDTO { SpatialIndexer = new ParallelLinqSpatialIndexer(), UseDataIntervals = true };
            geographies.Geographies.Add(new GeographyDTO { GeometryId = 5, DisplayName = "Area", DataValue = 4.5, EncodedGeometry = "abc" });
            map.Layers.Add("areas", geographies);
            var shapes = new ShapeLayerDTO { SpatialIndexer = new LinqSpatialIndexer() };
            shapes.Shapes.Add(new RingDTO { Location = Point(40, -80), OuterRadius = 10, InnerRadius = 2 });
            map.Layers.Add("rings", shapes);
            var data = new DataLayerDTO { SpatialIndexer = new LinqSpatialIndexer() };
            data.Data.Add(new DatumDTO { GeometryId = 5, DataValue = 9 });
            map.Layers.Add("data", data);
            // The two intervals split 0 to 10 at 5; the clone and the round trip are checked
            // against their bounds.
            map.DataIntervals.Add(new DataIntervalDTO { MinValue = 0, MaxValue = 5 });
            map.DataIntervals.Add(new DataIntervalDTO { MinValue = 5, MaxValue = 10 });
            return map;
        }

        [Fact]
        public void MapClonesDeeplyAndValidates()
        {
            var map = Map();
            // Shallow validation on the source, then deep validation on the clone, which walks
            // into layers and their items.
            map.Validate();
            var copy = (MapDTO)map.Clone();
            copy.Validate(true);

            var dots = (DotLayerDTO)copy.Layers["dots"];
            Assert.NotSame(map.Layers["dots"], dots);
            // The clone gets its own indexer as well as its own layers, so indexing one map's
            // layer cannot change searches on the other.
            Assert.NotSame(((DotLayerDTO)map.Layers["dots"]).SpatialIndexer, dots.SpatialIndexer);
            // Moving a cloned dot leaves the source dot at latitude 10, so points are copied, not
            // shared.
            dots.Dots.First().Location.Latitude = 50;
            Assert.Equal(10, ((DotLayerDTO)map.Layers["dots"]).Dots.First().Location.Latitude);
            Assert.Equal(7, ((DealerLayerDTO)copy.Layers["dealers"]).Dealers.Single().DealerId);
            Assert.Equal(3, ((DealerLayerDTO)copy.Layers["dealers"]).Dealers.Single().Outlets.Single().OutletId);
            Assert.Equal("abc", ((GeographyLayerDTO)copy.Layers["areas"]).Geographies.Single().EncodedGeometry);
            Assert.Equal(10, ((RingDTO)((ShapeLayerDTO)copy.Layers["rings"]).Shapes.Single()).OuterRadius);
            Assert.Equal(9, ((DataLayerDTO)copy.Layers["data"]).Data.Single().DataValue);
            Assert.Equal(new[] { 5.0, 10.0 }, copy.DataIntervals.Select(i => i.MaxValue));
        }

        [Fact]
        public void DeepValidationFindsFaultsThatShallowValidationLeaves()
        {
            var map = Map();
            ((DotLayerDTO)map.Layers["dots"]).Dots.First().Location.Latitude = 91;
            // Latitude 91 is out of range, but only deep validation reaches a dot's location, so
            // Validate(false) passes and Validate(true) throws; Clone validates deeply and refuses
            // the map as well.
            map.Validate(false);
            Assert.Throws<ArgumentException>(() => map.Validate(true));
            Assert.Throws<ArgumentException>(() => map.Clone());

            // Each item checks its own rules: an inner radius larger than the outer, a minimum
            // above the maximum in bounds or in an interval (checked on Clone), a bare DotLayerDTO
            // and a MaxDots of 0 are all refused.
            Assert.Throws<ArgumentException>(() => new RingDTO { Location = Point(0, 0), OuterRadius = 1, InnerRadius = 2 }.Validate());
            Assert.Throws<ArgumentException>(() => new BoundsDTO { MinPoint = Point(2, 0), MaxPoint = Point(1, 0) }.Validate());
            Assert.Throws<ArgumentException>(() => new DataIntervalDTO { MinValue = 2, MaxValue = 1 }.Clone());
            Assert.Throws<ArgumentException>(() => new DotLayerDTO().Validate());
            Assert.Throws<ArgumentException>(() => new MapDTO { MaxDots = 0 }.Validate());
        }

        [Fact]
        public void RingBoundsWrapAcrossTheDateLine()
        {
            // Radius 50 widens the bounds by about 0.72 degrees, since radius 69.1 reaches one
            // degree of latitude below; 179.9 plus 0.72 passes 180 and wraps to -179.38, so
            // MinPoint lies east of MaxPoint.
            var ring = new RingDTO { Location = Point(0, 179.9), OuterRadius = 50 };
            Assert.Equal(-179.38, ring.Bounds.MaxPoint.Longitude, 2);
            Assert.Equal(179.18, ring.Bounds.MinPoint.Longitude, 2);
            // Mirrored at -179.9, the minimum wraps the other way, -180.62 becoming 179.38.
            var west = new RingDTO { Location = Point(0, -179.9), OuterRadius = 50 };
            Assert.Equal(179.38, west.Bounds.MinPoint.Longitude, 2);
            Assert.Equal(1, new RingDTO { Location = Point(0, 0), OuterRadius = 69.1 }.Bounds.MaxPoint.Latitude, 1);
        }

        /// <summary>
        /// Feeds each indexer type to the theory, so all three must give the same answers.
        /// </summary>
        public static IEnumerable<object[]> Indexers()
        {
            yield return new object[] { new LinqSpatialIndexer() };
            yield return new object[] { new ParallelLinqSpatialIndexer() };
            yield return new object[] { new ManualSpatialIndexer() };
        }

        [Theory]
        [MemberData(nameof(Indexers))]
        public void IndexersSearchBoundsAndAcrossTheDateLine(ISpatialIndexer indexer)
        {
            var east = Dot(0, 175);
            var west = Dot(0, -175);
            var middle = Dot(0, 0);
            var ring = new RingDTO { Location = Point(0, 179.9), OuterRadius = 50 };
            // The ring at 179.9 has wrapped bounds running from 179.18 east to -179.38.
            indexer.Index(new List<ISpatialItem> { east, west, middle, ring });

            // A box whose minimum longitude, 170, is greater than its maximum, -170, is read as
            // crossing the date line: it covers 175 and -175 but not 0.
            var acrossDateLine = indexer.Search(new BoundsDTO { MinPoint = Point(-1, 170), MaxPoint = Point(1, -170) });
            Assert.Contains(east, acrossDateLine);
            Assert.Contains(west, acrossDateLine);
            Assert.DoesNotContain(middle, acrossDateLine);

            // An ordinary box around the origin returns just the middle dot.
            Assert.Equal(new ISpatialItem[] { middle }, indexer.Search(new BoundsDTO { MinPoint = Point(-1, -1), MaxPoint = Point(1, 1) }));
            Assert.Contains(ring, indexer.Search(new BoundsDTO { MinPoint = Point(-1, -179.5), MaxPoint = Point(1, 179.5) }));
            Assert.DoesNotContain(ring, indexer.Search(new BoundsDTO { MinPoint = Point(-1, 0.5), MaxPoint = Point(1, 179.5) }));

            // The clone keeps its own items: indexing an empty list into the original leaves the
            // copy still returning the three dots, with the ring filtered out by OfType.
            var copy = (ISpatialIndexer)indexer.Clone();
            indexer.Index(new List<ISpatialItem>());
            Assert.Equal(3, copy.Search(new BoundsDTO { MinPoint = Point(-1, -180), MaxPoint = Point(1, 180) }).OfType<DotDTO>().Count());
            // A null search box is refused with ArgumentException rather than giving an empty
            // result.
            Assert.Throws<ArgumentException>(() => indexer.Search(null));
        }

        [Fact]
        public void DotsWithinTheClusterBoxMergeAtAZoomLevel()
        {
            // Three dots within about 0.1 degree of (40, -80) fall into one cluster box at zoom 3
            // and merge, while the dot at (10, 100) stays alone.
            var algorithm = new SpecifiedHeightWidthDotClusterAlgorithm(new DotComparer());
            var dots = new List<DotDTO> { Dot(40, -80), Dot(40.1, -80.1), Dot(40.05, -79.95), Dot(10, 100) };
            dots[3].Attributes.Add("name", "alone");

            // Sorting by density keeps the assertions independent of the order Cluster returns.
            var clustered = algorithm.Cluster(dots, 3).OrderByDescending(d => d.Density).ToList();
            Assert.Equal(new[] { 3, 1 }, clustered.Select(d => d.Density));
            // The merged dot sits at latitude 40.05, central to the three inputs, and carries no
            // attributes, while a dot left alone keeps its own.
            Assert.Equal(40.05, clustered[0].Location.Latitude, 6);
            Assert.Empty(clustered[0].Attributes);
            Assert.Equal("alone", clustered[1].Attributes["name"]);
            // At zoom 15 the world is 256 × 2^15 pixels wide, so a 0.1-degree spread covers about
            // 2,300 pixels and no dots merge.
            Assert.Equal(4, algorithm.Cluster(dots, 15).Count);

            // The projection maps the world onto a square 256 pixels wide at zoom 0, doubling with
            // each zoom: longitude 0 and latitude 0 land at 128, latitude 90 at 0, latitude -90 at
            // 256, and longitude 180 at zoom 1 at 512.
            Assert.Equal(128, PointToXYHelper.LongitudeToXForArc(0, 0));
            Assert.Equal(128, PointToXYHelper.LatitudeToYForArc(0, 0));
            Assert.Equal(0, PointToXYHelper.LatitudeToYForArc(90, 0));
            Assert.Equal(256, PointToXYHelper.LatitudeToYForArc(-90, 0));
            Assert.Equal(512, PointToXYHelper.LongitudeToXForArc(180, 1));
            Assert.Throws<ArgumentException>(() => PointToXYHelper.LatitudeToYForArc(91, 0));
            // Out-of-range input is refused in both places: latitude 91 in the projection and a
            // negative zoom in Cluster.
            Assert.Throws<ArgumentException>(() => algorithm.Cluster(dots, -1));

            var comparer = new DotComparer();
            // Null sorts first, then dots order by longitude and then latitude: (0, 1) follows (5,
            // 0) because longitude 1 exceeds 0, and precedes (5, 1) because the longitudes tie and
            // latitude 0 is lower.
            Assert.Equal(-1, comparer.Compare(null, Dot(0, 0)));
            Assert.Equal(1, comparer.Compare(Dot(0, 1), Dot(5, 0)));
            Assert.Equal(-1, comparer.Compare(Dot(0, 1), Dot(5, 1)));
            Assert.Equal(0, comparer.Compare(Dot(5, 1), Dot(5, 1)));
        }

        /// <summary>
        /// The interval builders read only DataValue, so the geographies carry nothing else.
        /// </summary>
        private static List<GeographyDTO> Values(params double[] values)
        {
            return values.Select(v => new GeographyDTO { DataValue = v }).ToList();
        }

        [Fact]
        public void IntervalsSplitTheRangeOrTheObservations()
        {
            // Equal intervals divide the range evenly: (50 - 10) / 4 = 10 wide, giving 10-20,
            // 20-30, 30-40 and 40-50 whatever the input order.
            var equal = new EqualInterval().CreateDataIntervals(Values(10, 50, 20, 30), 4);
            Assert.Equal(new[] { 10.0, 20, 30, 40 }, equal.Select(i => i.MinValue));
            Assert.Equal(new[] { 20.0, 30, 40, 50 }, equal.Select(i => i.MaxValue));
            // Identical values leave a zero-width range, which yields one interval however many
            // are asked for.
            Assert.Single(new EqualInterval().CreateDataIntervals(Values(3, 3), 5));
            var tenths = new EqualInterval().CreateDataIntervals(Values(0, 1), 10);
            Assert.Equal(10, tenths.Count);
            // The last maximum equals the data maximum exactly, even though ten steps of 0.1 are
            // not exact in binary.
            Assert.Equal(1.0, tenths.Last().MaxValue);

            // The sorted values 1, 2, 2, 3, 4, 5, 6, 7 split into groups with ranges 1-2, 3-4 and
            // 5-7.
            var observed = new EqualObservation().CreateDataIntervals(Values(7, 1, 2, 2, 3, 4, 5, 6), 3).ToList();
            Assert.Equal(new[] { 1.0, 3, 5 }, observed.Select(i => i.MinValue));
            Assert.Equal(new[] { 2.0, 4, 7 }, observed.Select(i => i.MaxValue));
            // Asking for five intervals from two values yields two, one per observation.
            Assert.Equal(2, new EqualObservation().CreateDataIntervals(Values(1, 2), 5).Count);

            // No data and a count of zero are both refused.
            Assert.Throws<ArgumentException>(() => new EqualInterval().CreateDataIntervals(Values(), 2));
            Assert.Throws<ArgumentException>(() => new EqualObservation().CreateDataIntervals(Values(1), 0));
        }

        [Fact]
        public void BoundsCoverEveryBoundsOrPoint()
        {
            // Minimum and maximum are taken per coordinate, so a corner need not be an input
            // point: (-2, -4) pairs the second point's latitude with the third's longitude.
            var fromPoints = BoundsCalculator.CalculateBounds(new List<PointDTO> { Point(5, 5), Point(-2, 8), Point(3, -4) });
            Assert.Equal(Point(-2, -4), fromPoints.MinPoint);
            Assert.Equal(Point(5, 8), fromPoints.MaxPoint);

            var first = new BoundsDTO { MinPoint = Point(0, 0), MaxPoint = Point(1, 1) };
            // Merging builds a new BoundsDTO, and the first input's corners stay as they were.
            var fromBounds = BoundsCalculator.CalculateBounds(new List<BoundsDTO>
            {
                first,
                new BoundsDTO { MinPoint = Point(-1, 2), MaxPoint = Point(0, 3) }
            });
            Assert.Equal(Point(-1, 0), fromBounds.MinPoint);
            Assert.Equal(Point(1, 3), fromBounds.MaxPoint);
            Assert.Equal(Point(0, 0), first.MinPoint);
            Assert.Equal(Point(1, 1), first.MaxPoint);
            // Each input bounds is validated, so latitude 91 is refused; a null collection is an
            // ArgumentException too.
            Assert.Throws<ArgumentException>(() => BoundsCalculator.CalculateBounds(new List<BoundsDTO> { new BoundsDTO { MinPoint = Point(91, 0) } }));
            Assert.Throws<ArgumentException>(() => BoundsCalculator.CalculateBounds((ICollection<PointDTO>)null));
        }

        [Fact]
        public void MapRoundTripsThroughProtobuf()
        {
            new MapModelSerializationApplicationInitializer().Initialize();
            // Running the initializer a second time must not fail, and MapDTO stays registered.
            new MapModelSerializationApplicationInitializer().Initialize();
            Assert.True(ProtobufHelper.IsRegistered(typeof(MapDTO)));

            var map = Map();
            // After the round trip the dot layer's indexer answers searches with no new Index
            // call, and the dealer layer keeps its ManualSpatialIndexer type.
            var copy = ProtobufHelper.Deserialize<MapDTO>(ProtobufHelper.Serialize(map));
            Assert.Equal(map.Expiration, copy.Expiration);
            Assert.Equal(2, copy.DotRatio);
            Assert.Equal(new[] { 0.0, 5 }, copy.DataIntervals.Select(i => i.MinValue));
            Assert.Equal(map.Layers.Keys.OrderBy(k => k), copy.Layers.Keys.OrderBy(k => k));
            var dots = (DotLayerDTO)copy.Layers["dots"];
            Assert.Equal(21, dots.Dots.Last().Location.Longitude);
            Assert.Equal(2, dots.SpatialIndexer.Search(new BoundsDTO { MinPoint = Point(0, 0), MaxPoint = Point(20, 30) }).Count);
            Assert.IsType<ManualSpatialIndexer>(((DealerLayerDTO)copy.Layers["dealers"]).SpatialIndexer);
            Assert.Equal(-80, ((RingDTO)((ShapeLayerDTO)copy.Layers["rings"]).Shapes.Single()).Location.Longitude);
            // Serializing null gives null rather than an empty buffer.
            Assert.Null(ProtobufHelper.Serialize<MapDTO>(null));
        }
    }
}
