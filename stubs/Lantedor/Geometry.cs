// Stand-in for the host mapping SDK (Lantedor.Geometry), which cannot be had: only the members
// that the plug-in uses.
using System;

namespace Lantedor.Geometry
{
    /// <summary>
    /// The unit of an angle value.
    /// </summary>
    public enum AngleUnit
    {
        Degree,
        Radian
    }

    /// <summary>
    /// An angle in degrees.
    /// </summary>
    public struct Angle
    {
        public Angle(double degrees)
        {
            Degrees = degrees;
        }

        public double Degrees { get; }

        public Angle GetAbsolute()
        {
            return new Angle(Math.Abs(Degrees));
        }

        public static bool operator <=(Angle a, Angle b) { return a.Degrees <= b.Degrees; }

        public static bool operator >=(Angle a, Angle b) { return a.Degrees >= b.Degrees; }

        public static bool operator <(Angle a, Angle b) { return a.Degrees < b.Degrees; }

        public static bool operator >(Angle a, Angle b) { return a.Degrees > b.Degrees; }
    }

    /// <summary>
    /// A position in decimal degrees; the latitude comes first. NaN in either part makes it empty.
    /// </summary>
    public struct Coordinate
    {
        public Coordinate(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }

        public bool IsEmpty
        {
            get { return double.IsNaN(Latitude) || double.IsNaN(Longitude); }
        }
    }

    /// <summary>
    /// A point in decimal degrees: X is the longitude, Y the latitude.
    /// </summary>
    public struct Point2D
    {
        public Point2D(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; }

        public double Y { get; }

        public Coordinate ToCoordinate()
        {
            return new Coordinate(Y, X);
        }
    }

    /// <summary>
    /// A rectangle of the map by its corners, compared by value.
    /// </summary>
    public record struct LatLngRectangle(Coordinate TopLeft, Coordinate BottomRight);
}
