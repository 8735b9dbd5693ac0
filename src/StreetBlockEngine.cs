using System;
using Lantedor.Geolocation;
using Lantedor.Geometry;
using Lantedor.Mapping.Interface;
using SIVLib;
using SIVLib.Geocoding;

namespace Lantedor.Mapping.Engine.BeNomad
{
    /// <summary>
    /// Computes the street block of a matched point: the stretch of its street between the
    /// intersections on either side of it.
    /// </summary>
    internal class StreetBlockEngine
    {
        private readonly GeoDecoder m_geoDecoder;

        /// <summary>
        /// Creates the engine over the geodecoder whose segments it walks.
        /// </summary>
        public StreetBlockEngine(GeoDecoder geoDecoder)
        {
            m_geoDecoder = geoDecoder;
        }

        /// <summary>
        /// Walks from both ends of the matched segment to the cross streets; the end in the
        /// heading's direction is the To end, the other the From end.
        /// </summary>
        /// <param name="matchPt">The matched point</param>
        /// <param name="heading">The heading</param>
        /// <returns>The street block</returns>
        public StreetBlock ComputeStreetBlock(GeoMapMatchedPoint matchPt, Heading heading)
        {
            SVSForm roadSegment = matchPt.Form;
            GeoPoint first = roadSegment.Points[0];
            GeoPoint last = roadSegment.Points[roadSegment.Points.Length - 1];
            string streetName = BeNomadHelper.GetAttribute(roadSegment.Attributes, SIVLib.Attribute.RoadName);

            string firstStreet = FindCrossStreet(roadSegment, first, streetName, out GeoPoint firstEnd);
            string lastStreet = FindCrossStreet(roadSegment, last, streetName, out GeoPoint lastEnd);
            Point2D firstLocation = BeNomadHelper.GeoPointsToCoordinates(firstEnd, m_geoDecoder.GeoScale);
            Point2D lastLocation = BeNomadHelper.GeoPointsToCoordinates(lastEnd, m_geoDecoder.GeoScale);

            // The last end lies ahead when the segment, from its first point to its last, goes
            // within 90 degrees of the heading.
            bool lastIsAhead = (new Heading(GetBearing(first, last)) - heading).GetAbsolute() <= new Angle(90);

            return new StreetBlock()
            {
                FromStreet = lastIsAhead ? firstStreet : lastStreet,
                FromLocation = lastIsAhead ? firstLocation : lastLocation,
                ToStreet = lastIsAhead ? lastStreet : firstStreet,
                ToLocation = lastIsAhead ? lastLocation : firstLocation
            };
        }

        /// <summary>
        /// Walks the street from the end of a segment, along the segments of the same name, to the
        /// first segment of another name that meets it.
        /// </summary>
        /// <param name="roadSegment">The segment the walk starts from</param>
        /// <param name="end">The end of the segment the walk starts at</param>
        /// <param name="streetName">The name of the street</param>
        /// <param name="location">Where the walk stops</param>
        /// <returns>The name of the cross street, or an empty string where the street ends</returns>
        private string FindCrossStreet(SVSForm roadSegment, GeoPoint end, string streetName, out GeoPoint location)
        {
            SVSForm current = roadSegment;
            location = end;

            while (true)
            {
                SVSForm next = null;
                foreach (SVSForm other in m_geoDecoder.GetFormsInRect(new GeoRect(location, location)))
                {
                    if (other.IsEqualsTo(current) || !HasEndAt(other, location))
                    {
                        continue;
                    }

                    string name = BeNomadHelper.GetAttribute(other.Attributes, SIVLib.Attribute.RoadName);
                    if (name != streetName)
                    {
                        return name;
                    }

                    next = next ?? other;
                }

                // The street ends here, or comes back to the segment the walk started from.
                if (next == null || next.IsEqualsTo(roadSegment))
                {
                    return string.Empty;
                }

                current = next;
                location = BeNomadHelper.DistanceBetweenGeoPoints(next.Points[0], location) == 0
                    ? next.Points[next.Points.Length - 1]
                    : next.Points[0];
            }
        }

        private static bool HasEndAt(SVSForm roadSegment, GeoPoint point)
        {
            return BeNomadHelper.DistanceBetweenGeoPoints(roadSegment.Points[0], point) == 0 ||
                   BeNomadHelper.DistanceBetweenGeoPoints(roadSegment.Points[roadSegment.Points.Length - 1], point) == 0;
        }

        /// <summary>
        /// The compass bearing from one point to another, in degrees.
        /// </summary>
        private double GetBearing(GeoPoint from, GeoPoint to)
        {
            Point2D start = BeNomadHelper.GeoPointsToCoordinates(from, m_geoDecoder.GeoScale);
            Point2D end = BeNomadHelper.GeoPointsToCoordinates(to, m_geoDecoder.GeoScale);
            double east = (end.X - start.X) * Math.Cos(start.Y * Math.PI / 180);

            return Math.Atan2(east, end.Y - start.Y) * 180 / Math.PI;
        }
    }
}
