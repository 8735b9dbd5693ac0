using System;
using Lantedor.Mapping.Interface;
using Lantedor.Geometry;
using Lantedor.Geolocation;
using SIVLib.Geocoding;

namespace Lantedor.Mapping.Engine.BeNomad
{
    [MappingType(MappingType.FreeRoam, "{87E2CCC4-40B2-46E7-B5B7-5E012E77A668}", "BeNomad Geodecoder")]
    public class BeNomadGeodecoder : IMapGeodecoder
    {
        /// <summary>
        /// Defines the search radius in Meters
        /// </summary>
        private const uint DefaultSearchRadius = 50;

        private readonly GeoDecoder m_geoDecoder;
        private readonly StreetBlockEngine m_streetBlockEngine;
        private readonly uint m_geoScale;

        static BeNomadGeodecoder()
        {
            MapAssemblyResolver.Initialize();
        }

        /// <summary>
        /// Creates a BeNomad Geodecoder using a geodecoder folder 
        /// </summary>
        public BeNomadGeodecoder() : this(string.Empty, false)
        {

        }

        /// <summary>
        /// Creates a BeNomad Geodecoder using a geodecoder folder and the specified param
        /// </summary>
        /// <param name="beNomadFolder">The root folder of BeNomadMaps.</param>
        /// <param name="forceReload">Whether to force the MapManager to reload SVS everytime, even if already loaded in the given folder.</param>
        public BeNomadGeodecoder(string beNomadFolder, bool forceReload)
        {
            // The decoder and the scale come from the same manager, so conversions match the
            // loaded map data.
            MapsManager mgr = new MapsManager(beNomadFolder, forceReload);
            this.m_geoDecoder = mgr.BuildGeodecoder();
            this.m_streetBlockEngine = new StreetBlockEngine(m_geoDecoder);
            m_geoScale = mgr.GeoScale;
        }

        /// <summary>
        /// Compute the road matching by calling the geodecoder.
        /// </summary>
        /// <param name="location">the position</param>
        /// <param name="speed">the speed in Km/H</param>
        /// <param name="heading">The heading</param>
        /// <param name="computeStreetBlock">Whether to computes the street block when returning the map matching point</param>
        /// <returns>The road matching result</returns>
        public MapMatchingPoint ComputeMapMatching(Point2D location, UInt16 speed, Heading heading, bool computeStreetBlock = false)
        {
            // Locks on the decoder so that a matching call and its street block are computed by
            // one thread at a time; ReverseGeocode takes the same lock.
            lock (m_geoDecoder)
            {
                // The heading is truncated to a whole number of degrees.
                GeoMapMatchedPoint matchPt = this.ComputeMapMatching(location, speed, (short)heading.MapDegree);

                if (matchPt != null)
                {
                    MapMatchingPoint point = FillMapMatchingPoint(matchPt);

                    if (computeStreetBlock)
                    {
                        point.StreetBlock = m_streetBlockEngine.ComputeStreetBlock(matchPt, heading);
                    }

                    return point;
                }

                // Returns null when no road is found within the search radius.
                return null;
            }
        }

        /// <summary>
        /// It does the opposite of the computeMapMatching:
        /// It gets an address and a city in coordinates
        /// </summary>
        /// <param name="location">The position</param>
        /// <param name="computeStreetBlock">Whether to computes the street block when returning the map matching point</param>
        /// <returns>The address matching result</returns>
        public MapMatchingPoint ReverseGeocode(Point2D location, bool computeStreetBlock = false)
        {
            lock (m_geoDecoder)
            {
                GeoPoint searchPoint = BeNomadHelper.CoordinatesToGeoPoints(location, m_geoScale);
                GeoMapMatchedPoint matchPoint = m_geoDecoder.RoadMatch(searchPoint, DefaultSearchRadius, true);

                if (matchPoint != null)
                {
                    MapMatchingPoint point = FillMapMatchingPoint(matchPoint);

                    if (computeStreetBlock)
                    {
                        // No heading is known here, so 0 is passed.
                        point.StreetBlock = m_streetBlockEngine.ComputeStreetBlock(matchPoint, new Heading(0));
                    }

                    return point;
                }

                return null;
            }
        }

        /// <summary>
        /// Compute the road matching by calling the geodecoder.
        /// </summary>
        /// <param name="coordinate">The position</param>
        /// <param name="speed">The speed in Km/H</param>
        /// <param name="angle">The angle</param>
        /// <returns>The road matching result</returns>
        internal GeoMapMatchedPoint ComputeMapMatching(Point2D coordinate, UInt16 speed, Int16 angle)
        {
            GPSMeasure gpsMeasure = new GPSMeasure(BeNomadHelper.CoordinatesToGeoPoints(coordinate, m_geoScale), speed, angle);
            // Matches for car travel only, within the default radius.
            return m_geoDecoder.RoadMatch(gpsMeasure, SIVLib.Carto.Constants.TransMode.CAR, DefaultSearchRadius, true);
        }


        internal MapMatchingPoint FillMapMatchingPoint(GeoMapMatchedPoint matchPt)
        {
            return new MapMatchingPoint()
            {
                Location = BeNomadHelper.GeoDblPointsToCoordinates(matchPt.DblPosition, m_geoScale),
                RoadHeading = new Heading(matchPt.Angle, AngleUnit.Degree),

                CivicNumber = matchPt.GetCivicNumber(),
                StreetName = matchPt.GetRoadName(),
                City = matchPt.GetCity(),
                PostalCode = matchPt.GetPostalCode(),
                ConfidenceValue = matchPt.ConfidenceValue
            };
        }

    }
}
