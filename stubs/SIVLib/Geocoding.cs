// Replacement for the geocoding part of the third-party map library (SIVLib), which cannot be
// had: road matching of a position or a GPS fix on the segments of the loaded maps.
using System;
using System.Collections.Generic;
using System.Linq;

namespace SIVLib.Carto.Constants
{
    /// <summary>
    /// The means of travel a match is made for; every road of this replacement is a car road.
    /// </summary>
    public enum TransMode
    {
        CAR
    }
}

namespace SIVLib.Geocoding
{
    /// <summary>
    /// A point in whole map units: X is the longitude, Y the latitude.
    /// </summary>
    public readonly record struct GeoPoint(int X, int Y);

    /// <summary>
    /// A point in map units, with fractions.
    /// </summary>
    public readonly record struct GeoDblPoint(double X, double Y);

    /// <summary>
    /// A GPS fix: its position in map units and its compass angle in degrees; the speed is taken
    /// and not used here.
    /// </summary>
    public class GPSMeasure
    {
        public GPSMeasure(GeoPoint position, ushort speed, short angle)
        {
            Position = position;
            Angle = angle;
        }

        public GeoPoint Position { get; }

        public short Angle { get; }

        /// <summary>
        /// Decimal degrees to map units, rounded to the nearest unit.
        /// </summary>
        public static int DDtoWGS84(double degrees, uint geoScale)
        {
            return (int)Math.Round(degrees * geoScale, MidpointRounding.AwayFromZero);
        }
    }

    /// <summary>
    /// A point matched on a segment.
    /// </summary>
    public class GeoMapMatchedPoint
    {
        private readonly double m_fraction;

        internal GeoMapMatchedPoint(SVSForm form, GeoDblPoint position, double angle, double distance, uint radius, double fraction)
        {
            Form = form;
            DblPosition = position;
            Angle = angle;
            Distance = distance;
            ConfidenceValue = 1 - distance / radius;
            m_fraction = fraction;
        }

        /// <summary>
        /// The matched segment.
        /// </summary>
        public SVSForm Form { get; }

        public GeoDblPoint DblPosition { get; }

        /// <summary>
        /// The compass bearing of the segment at the matched point, in degrees.
        /// </summary>
        public double Angle { get; internal set; }

        /// <summary>
        /// 1 on the road, 0 at the edge of the search radius.
        /// </summary>
        public double ConfidenceValue { get; }

        /// <summary>
        /// The distance on the ground to the searched point, in metres.
        /// </summary>
        internal double Distance { get; }

        public string GetRoadName()
        {
            return Form.GetAttribute(Attribute.RoadName);
        }

        public string GetCity()
        {
            return Form.GetAttribute(Attribute.City);
        }

        public string GetPostalCode()
        {
            return Form.GetAttribute(Attribute.PostalCode);
        }

        /// <summary>
        /// The civic number interpolated along the segment between its first and last numbers.
        /// </summary>
        public int GetCivicNumber()
        {
            int first = int.Parse(Form.GetAttribute(Attribute.FirstCivicNumber));
            int last = int.Parse(Form.GetAttribute(Attribute.LastCivicNumber));

            return (int)Math.Round(first + (last - first) * m_fraction, MidpointRounding.AwayFromZero);
        }
    }

    /// <summary>
    /// Matches positions to the segments of the loaded maps.
    /// </summary>
    public class GeoDecoder
    {
        private const double MetersPerDegree = 6371000 * Math.PI / 180;

        private readonly SVSMgr m_maps;

        public GeoDecoder(SVSMgr maps)
        {
            m_maps = maps;
        }

        /// <summary>
        /// Map units per decimal degree of the loaded maps.
        /// </summary>
        public uint GeoScale
        {
            get { return m_maps.GeoScale; }
        }

        /// <summary>
        /// The segments whose bounding rectangle meets the rectangle.
        /// </summary>
        public SVSForm[] GetFormsInRect(GeoRect rect)
        {
            return m_maps.Forms.Where(f => f.BoundingRect.Intersects(rect)).ToArray();
        }

        /// <summary>
        /// The nearest point on any segment within the radius in metres, or null; its angle is the
        /// segment's bearing in its drawing direction. The flag is taken and not used here.
        /// </summary>
        public GeoMapMatchedPoint RoadMatch(GeoPoint point, uint radius, bool option)
        {
            return FindCandidates(point, radius).FirstOrDefault();
        }

        /// <summary>
        /// As the other RoadMatch, but the nearest segment whose axis lies within 45 degrees of the
        /// fix's angle is preferred, and the angle is the bearing in the direction of travel.
        /// </summary>
        public GeoMapMatchedPoint RoadMatch(GPSMeasure gps, Carto.Constants.TransMode mode, uint radius, bool option)
        {
            List<GeoMapMatchedPoint> candidates = FindCandidates(gps.Position, radius);
            GeoMapMatchedPoint match = candidates.FirstOrDefault(c => AngleBetween(c.Angle, gps.Angle) is <= 45 or >= 135)
                                       ?? candidates.FirstOrDefault();
            if (match != null && AngleBetween(match.Angle, gps.Angle) > 90)
            {
                match.Angle = (match.Angle + 180) % 360;
            }

            return match;
        }

        /// <summary>
        /// The unsigned difference of two compass angles, in [0, 180].
        /// </summary>
        private static double AngleBetween(double angle1, double angle2)
        {
            double delta = Math.Abs(angle1 - angle2) % 360;
            return delta > 180 ? 360 - delta : delta;
        }

        /// <summary>
        /// The nearest point of every piece of segment within the radius, nearest first. Distances
        /// are measured on the ground, in metres around the searched point.
        /// </summary>
        private List<GeoMapMatchedPoint> FindCandidates(GeoPoint point, uint radius)
        {
            double ky = MetersPerDegree / GeoScale;
            double kx = ky * Math.Cos(point.Y / (double)GeoScale * Math.PI / 180);
            List<GeoMapMatchedPoint> candidates = new List<GeoMapMatchedPoint>();

            foreach (SVSForm form in m_maps.Forms)
            {
                GeoPoint[] points = form.Points;
                double[] along = new double[points.Length];
                for (int i = 1; i < points.Length; i++)
                {
                    along[i] = along[i - 1] + Math.Sqrt(Math.Pow((points[i].X - points[i - 1].X) * kx, 2) + Math.Pow((points[i].Y - points[i - 1].Y) * ky, 2));
                }

                for (int i = 1; i < points.Length; i++)
                {
                    GeoPoint a = points[i - 1];
                    GeoPoint b = points[i];
                    double dx = (b.X - a.X) * kx, dy = (b.Y - a.Y) * ky;
                    double px = (point.X - a.X) * kx, py = (point.Y - a.Y) * ky;
                    double length = Math.Sqrt(dx * dx + dy * dy);
                    double t = length == 0 ? 0 : Math.Clamp((px * dx + py * dy) / (length * length), 0, 1);
                    double distance = Math.Sqrt(Math.Pow(px - t * dx, 2) + Math.Pow(py - t * dy, 2));
                    if (distance <= radius)
                    {
                        double bearing = (Math.Atan2(dx, dy) * 180 / Math.PI + 360) % 360;
                        double fraction = along[points.Length - 1] == 0 ? 0 : (along[i - 1] + t * length) / along[points.Length - 1];
                        candidates.Add(new GeoMapMatchedPoint(form, new GeoDblPoint(a.X + t * (b.X - a.X), a.Y + t * (b.Y - a.Y)),
                                                              bearing, distance, radius, fraction));
                    }
                }
            }

            return candidates.OrderBy(c => c.Distance).ToList();
        }
    }
}
