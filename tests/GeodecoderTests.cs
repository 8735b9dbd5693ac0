/*
 * Runs the geodecoder against the sample map in the build output's maps folder, whose road lines
 * SVSMgr reads as map units at 100000 per decimal degree. The tests check map matching, reverse
 * geocoding, street blocks between cross streets, per-folder map loading and the helper
 * conversions. A trailing true argument is what makes a StreetBlock come back; without it
 * StreetBlock stays null.
 */
using System;
using System.IO;
using Lantedor.Geolocation;
using Lantedor.Geometry;
using Lantedor.Mapping.Interface;
using SIVLib.Geocoding;
using Xunit;

namespace Lantedor.Mapping.Engine.BeNomad.Tests
{
    /// <summary>
    /// The geodecoder's jobs on the sample map, called as the host calls them.
    /// </summary>
    public class GeodecoderTests
    {
        /// <summary>
        /// The sample *.roads files must be copied next to the test assembly, or every test here
        /// fails on loading.
        /// </summary>
        private static readonly string MapsFolder = Path.Combine(AppContext.BaseDirectory, "maps");

        /// <summary>
        /// xUnit builds a new class instance for each test, so each test gets its own geodecoder on
        /// the same folder. The false asks for no forced reload.
        /// </summary>
        private readonly BeNomadGeodecoder m_geodecoder = new BeNomadGeodecoder(MapsFolder, false);

        [Fact]
        public void MapMatchingGivesTheAddressAndTheRoadHeadingInTheDirectionOfTravel()
        {
            // The point lies just north of Rue des Lilas. Headings 80 and 260 are ten degrees off
            // the road, so the reported road heading is the road's own direction that is nearer to
            // travel: 90 one way and 270 the other.
            MapMatchingPoint east = m_geodecoder.ComputeMapMatching(new Point2D(2.3510, 48.85005), 30, new Heading(80));
            MapMatchingPoint west = m_geodecoder.ComputeMapMatching(new Point2D(2.3510, 48.85005), 30, new Heading(260));

            Assert.Equal("Rue des Lilas", east.StreetName);
            Assert.Equal("Sampleville", east.City);
            Assert.Equal("75001", east.PostalCode);
            Assert.Equal(10, east.CivicNumber);
            Assert.Equal(2.3510, east.Location.X, 6);
            // The matched location is moved onto the road line, from 48.85005 to 48.8500.
            Assert.Equal(48.8500, east.Location.Y, 6);
            // The match is close but not exact, so confidence sits strictly between 0.8 and 1.
            Assert.True(east.ConfidenceValue > 0.8 && east.ConfidenceValue < 1);
            Assert.Equal(90, east.RoadHeading.MapDegree, 3);
            Assert.Equal(270, west.RoadHeading.MapDegree, 3);
            Assert.Null(east.StreetBlock);
        }

        [Fact]
        public void ReverseGeocodingGivesTheAddressNearARoadAndNullFarFromAll()
        {
            MapMatchingPoint point = m_geodecoder.ReverseGeocode(new Point2D(2.3530, 48.85095));

            Assert.Equal("Rue des Roses", point.StreetName);
            Assert.Equal(31, point.CivicNumber);
            Assert.Equal(90, point.RoadHeading.MapDegree, 3);
            // A point far from every road gives null, both here and from map matching on the next
            // line.
            Assert.Null(m_geodecoder.ReverseGeocode(new Point2D(2.3600, 48.8600), true));
            Assert.Null(m_geodecoder.ComputeMapMatching(new Point2D(2.3600, 48.8600), 30, new Heading(0), true));
        }

        [Fact]
        public void StreetBlockRunsBetweenTheCrossStreetsInTheHeadingsDirection()
        {
            // Travel east runs the block from the western cross street to the eastern one. Travel
            // west swaps FromStreet and ToStreet.
            StreetBlock east = m_geodecoder.ComputeMapMatching(new Point2D(2.3510, 48.85005), 30, new Heading(90), true).StreetBlock;
            StreetBlock west = m_geodecoder.ComputeMapMatching(new Point2D(2.3510, 48.85005), 30, new Heading(270), true).StreetBlock;

            Assert.Equal("Avenue du Parc", east.FromStreet);
            Assert.Equal("Avenue Centrale", east.ToStreet);
            Assert.Equal(2.3500, east.FromLocation.X, 6);
            Assert.Equal(2.3520, east.ToLocation.X, 6);
            Assert.Equal(48.8500, east.ToLocation.Y, 6);
            Assert.Equal("Avenue Centrale", west.FromStreet);
            Assert.Equal("Avenue du Parc", west.ToStreet);
            Assert.Equal(2.3500, west.ToLocation.X, 6);
        }

        [Fact]
        public void StreetBlockWalksOnAlongTheSameStreetAndEndsEmptyAtADeadEnd()
        {
            // Boulevard Est bends between two segments of its own before it meets Rue des Roses.
            StreetBlock bend = m_geodecoder.ComputeMapMatching(new Point2D(2.35425, 48.8502), 20, new Heading(0), true).StreetBlock;
            // The block ends at a dead end, so ToStreet is empty and ToLocation is the road's last
            // point, at 48.8520.
            StreetBlock deadEnd = m_geodecoder.ReverseGeocode(new Point2D(2.3521, 48.8515), true).StreetBlock;

            Assert.Equal("Rue des Lilas", bend.FromStreet);
            Assert.Equal("Rue des Roses", bend.ToStreet);
            Assert.Equal(2.3540, bend.ToLocation.X, 6);
            Assert.Equal(48.8510, bend.ToLocation.Y, 6);
            Assert.Equal("Rue des Roses", deadEnd.FromStreet);
            Assert.Equal(string.Empty, deadEnd.ToStreet);
            Assert.Equal(48.8520, deadEnd.ToLocation.Y, 6);
        }

        [Fact]
        public void MapsAreLoadedOncePerFolderUnlessReloadIsForced()
        {
            // A random temporary folder keeps this test's maps apart from the sample maps. The
            // finally block removes it.
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            try
            {
                string map = Path.Combine(folder, "town.roads");
                Point2D location = new Point2D(1.0005, 1.0);
                File.WriteAllText(map, "Old Street|Town|1000|1|9|1.0 1.0;1.001 1.0\n");
                // This first load caches the folder's maps, so the rewrite after it goes unseen
                // until a reload is forced.
                new BeNomadGeodecoder(folder, false);
                File.WriteAllText(map, "New Street|Town|1000|1|9|1.0 1.0;1.001 1.0\n");

                Assert.Equal("Old Street", new BeNomadGeodecoder(folder, false).ReverseGeocode(location).StreetName);
                Assert.Equal("New Street", new BeNomadGeodecoder(folder, true).ReverseGeocode(location).StreetName);
                // After the forced reload, later plain loads of the folder see the new data.
                Assert.Equal("New Street", new BeNomadGeodecoder(folder, false).ReverseGeocode(location).StreetName);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void HelperRoundsAwayFromZeroAndGuardsAScaleOfZeroAndAMissingAttribute()
        {
            // At scale 1, 1.2 becomes 2 and -1.2 becomes -2, so the magnitude goes up to the next
            // whole number.
            Assert.Equal(2, BeNomadHelper.CoordinateToGeoPoint(1.2, 1));
            Assert.Equal(-2, BeNomadHelper.CoordinateToGeoPoint(-1.2, 1));
            // A scale of zero gives the origin instead of a division result.
            Assert.Equal(new Point2D(0, 0), BeNomadHelper.GeoDblPointsToCoordinates(new GeoDblPoint(5, 5), 0));
            Assert.Equal(new Point2D(0, 0), BeNomadHelper.GeoPointsToCoordinates(new GeoPoint(5, 5), 0));

            // 235100, 4885000 is 2.3510, 48.8500 at 100000 map units per degree, the same spot as
            // the matching tests.
            GeoMapMatchedPoint match = new MapsManager(MapsFolder, false).BuildGeodecoder().RoadMatch(new GeoPoint(235100, 4885000), 50, true);
            Assert.Equal("Rue des Lilas", BeNomadHelper.GetAttribute(match.Form.Attributes, SIVLib.Attribute.RoadName));
            // SVSForm.Parse only assigns codes 1 to 5, so code 99 is absent and yields an empty
            // string.
            Assert.Equal(string.Empty, BeNomadHelper.GetAttribute(match.Form.Attributes, 99));
        }
    }
}
