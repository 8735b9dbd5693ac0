using Lantedor.Geometry;
using SIVLib;
using SIVLib.Geocoding;

namespace Lantedor.Mapping.Engine.BeNomad
{
    internal static class BeNomadHelper
    {
        /// <summary>
        /// Rounds away from zero, so a value that is a fraction of a unit off zero never becomes 0.
        /// Example: 1.2 gives 2 and -1.2 gives -2.
        /// </summary>
        public static int CoordinateToGeoPoint(double dd, uint geoScale)
        {
            double geoCoord = dd * geoScale;

            if (geoCoord > 0)
            {
                return (int)System.Math.Ceiling(geoCoord);
            }

            return (int)System.Math.Floor(geoCoord);
        }

        internal static GeoPoint CoordinatesToGeoPoints(Point2D coordinate, uint geoScale)
        {
            int geoX = CoordinateToGeoPoint(coordinate.X, geoScale);
            int geoY = CoordinateToGeoPoint(coordinate.Y, geoScale);

            return new GeoPoint(geoX, geoY);
        }

        internal static double DistanceBetweenGeoPoints(GeoPoint p1, GeoPoint p2)
        {
            // Straight-line distance in map units, not meters.
            return System.Math.Sqrt(System.Math.Pow(System.Math.Abs(p1.X - p2.X), 2) + System.Math.Pow(System.Math.Abs(p1.Y - p2.Y), 2));
        }

        internal static Point2D GeoDblPointsToCoordinates(GeoDblPoint geoDblPoint, uint geoScale)
        {
            // A scale of 0 gives (0,0) instead of dividing by zero.
            if (geoScale == 0)
                return new Point2D(0, 0);

            var longitude = geoDblPoint.X / geoScale;
            var latitude = geoDblPoint.Y / geoScale;

            return new Point2D(longitude, latitude);
        }

        internal static Point2D GeoPointsToCoordinates(GeoPoint geoPoint, uint geoScale)
        {
            if (geoScale == 0)
                return new Point2D(0, 0);

            var longitude = (double)geoPoint.X / geoScale;
            var latitude = (double)geoPoint.Y / geoScale;

            return new Point2D(longitude, latitude);
        }

        internal static string GetAttribute(Attribute[] attributes, ushort attCode)
        {
            foreach (var att in attributes)
            {
                if (att.Code == attCode)
                {
                    return att.ToString();
                }
            }

            // Returns an empty string when no attribute has the code.
            return string.Empty;
        }

        /// <summary>
        /// Check if the roadSegment1 is equals to roadSegment2
        /// SVSForm does not inherit from object, so we cannot implement == in a class which inherits SVSForm
        /// We implement this method to replace ==
        /// </summary>
        /// <param name="roadSegment1">The first road segment</param>
        /// <param name="roadSegment2">The second road segment</param>
        /// <returns>True if the segments are equals, false otherwise.</returns>
        internal static bool IsEqualsTo(this SVSForm roadSegment1, SVSForm roadSegment2)
        {
            // Two segments count as equal when they have the same bounding rectangle, so different
            // segments with the same rectangle also compare equal.
            return roadSegment1.BoundingRect == roadSegment2.BoundingRect;
        }
    }
}
