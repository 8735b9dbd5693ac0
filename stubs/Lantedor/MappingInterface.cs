// Stand-in for the host mapping SDK (Lantedor.Mapping.Interface), which cannot be had: only the
// members that the plug-in uses.
using System;
using System.Windows.Input;
using Lantedor.Geolocation;
using Lantedor.Geometry;

namespace Lantedor.Mapping.Interface
{
    public enum MappingType
    {
        FreeRoam
    }

    /// <summary>
    /// Marks a class that the host loads as a mapping component.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class MappingTypeAttribute : Attribute
    {
        public MappingTypeAttribute(MappingType type, string guid, string name)
        {
            Type = type;
            Guid = guid;
            Name = name;
        }

        public MappingType Type { get; }

        public string Guid { get; }

        public string Name { get; }
    }

    public interface IMapGeodecoder
    {
        MapMatchingPoint ComputeMapMatching(Point2D location, ushort speed, Heading heading, bool computeStreetBlock = false);

        MapMatchingPoint ReverseGeocode(Point2D location, bool computeStreetBlock = false);
    }

    /// <summary>
    /// A position matched to a road, with its address.
    /// </summary>
    public class MapMatchingPoint
    {
        public Point2D Location { get; set; }

        public Heading RoadHeading { get; set; }

        public int CivicNumber { get; set; }

        public string StreetName { get; set; }

        public string City { get; set; }

        public string PostalCode { get; set; }

        public double ConfidenceValue { get; set; }

        public StreetBlock StreetBlock { get; set; }
    }

    /// <summary>
    /// The cross streets behind and ahead of a matched point, and where the block meets them.
    /// </summary>
    public class StreetBlock
    {
        public string FromStreet { get; set; }

        public string ToStreet { get; set; }

        public Point2D FromLocation { get; set; }

        public Point2D ToLocation { get; set; }
    }

    public interface IMapEngineFeaturesSet
    {
    }

    public interface IMapInformation
    {
    }

    public class GeoReference
    {
    }

    public interface ITrajectorySegment
    {
        Point2D Start { get; }

        Point2D End { get; }
    }

    public enum SegmentVisibility
    {
    }

    public enum MapMode
    {
        Road
    }

    public enum MapStyle
    {
        Monochrome
    }

    public class CenterPointChangedEventArgs : EventArgs
    {
    }

    public class PanningEventArgs : EventArgs
    {
    }

    public class ModeNotAvailableEventArgs : EventArgs
    {
    }

    public class PanningProgressEventArgs : EventArgs
    {
    }

    public class RotationEventArgs : EventArgs
    {
        public RotationEventArgs(double deltaAngle, double heading)
        {
            DeltaAngle = deltaAngle;
            Heading = heading;
        }

        public double DeltaAngle { get; }

        public double Heading { get; }
    }

    public class MapMouseEventArgs : EventArgs
    {
        public MapMouseEventArgs(MouseButton? button)
        {
            Button = button;
        }

        public MouseButton? Button { get; }
    }
}

namespace Lantedor.Mapping.Interface.Utils
{
    public static class GeoTools
    {
        /// <summary>
        /// The great-circle distance between two positions in decimal degrees.
        /// </summary>
        public static double GetDistanceInMeters(double lat1, double lon1, double lat2, double lon2)
        {
            const double EarthRadius = 6371000;
            double dLat = (lat2 - lat1) * Math.PI / 180;
            double dLon = (lon2 - lon1) * Math.PI / 180;
            double a = Math.Pow(Math.Sin(dLat / 2), 2) +
                       Math.Cos(lat1 * Math.PI / 180) * Math.Cos(lat2 * Math.PI / 180) * Math.Pow(Math.Sin(dLon / 2), 2);

            return 2 * EarthRadius * Math.Asin(Math.Min(1, Math.Sqrt(a)));
        }
    }
}
