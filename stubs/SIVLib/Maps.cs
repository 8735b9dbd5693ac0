// Replacement for the part of the third-party map library (SIVLib) that loads map data, which
// cannot be had. It reads every *.roads file of a folder; each line that is not empty and does not
// start with '#' is one road segment:
// road name|city|postal code|first civic number|last civic number|lon lat;lon lat;...
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using SIVLib.Geocoding;

namespace SIVLib
{
    /// <summary>
    /// The loaded maps of one folder.
    /// </summary>
    public class SVSMgr
    {
        private readonly List<SVSForm> m_forms = new List<SVSForm>();

        public SVSMgr(string folder)
        {
            foreach (string file in Directory.GetFiles(folder, "*.roads").OrderBy(f => f, StringComparer.Ordinal))
            {
                foreach (string line in File.ReadLines(file))
                {
                    string text = line.Trim();
                    if (text.Length > 0 && !text.StartsWith("#"))
                    {
                        m_forms.Add(SVSForm.Parse(text, GeoScale));
                    }
                }
            }
        }

        /// <summary>
        /// Map units per decimal degree.
        /// </summary>
        public uint GeoScale
        {
            get { return 100000; }
        }

        internal IReadOnlyList<SVSForm> Forms
        {
            get { return m_forms; }
        }

        /// <summary>
        /// The rectangle that holds every segment.
        /// </summary>
        internal GeoRect Extent
        {
            get
            {
                if (m_forms.Count == 0)
                {
                    return new GeoRect();
                }

                return new GeoRect(new GeoPoint(m_forms.Min(f => f.BoundingRect.Min.X), m_forms.Min(f => f.BoundingRect.Min.Y)),
                                   new GeoPoint(m_forms.Max(f => f.BoundingRect.Max.X), m_forms.Max(f => f.BoundingRect.Max.Y)));
            }
        }
    }

    /// <summary>
    /// One road segment: its points in map units and its attributes.
    /// </summary>
    public class SVSForm
    {
        private SVSForm(GeoPoint[] points, Attribute[] attributes)
        {
            Points = points;
            Attributes = attributes;
            BoundingRect = new GeoRect(new GeoPoint(points.Min(p => p.X), points.Min(p => p.Y)),
                                       new GeoPoint(points.Max(p => p.X), points.Max(p => p.Y)));
        }

        public GeoPoint[] Points { get; }

        public Attribute[] Attributes { get; }

        public GeoRect BoundingRect { get; }

        internal string GetAttribute(ushort code)
        {
            return Attributes.First(a => a.Code == code).ToString();
        }

        internal static SVSForm Parse(string line, uint geoScale)
        {
            string[] fields = line.Split('|');
            if (fields.Length != 6)
            {
                throw new FormatException("A road segment needs six fields: " + line);
            }

            GeoPoint[] points = fields[5].Split(';', StringSplitOptions.RemoveEmptyEntries).Select(pair =>
            {
                string[] parts = pair.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                return new GeoPoint(GPSMeasure.DDtoWGS84(double.Parse(parts[0], CultureInfo.InvariantCulture), geoScale),
                                    GPSMeasure.DDtoWGS84(double.Parse(parts[1], CultureInfo.InvariantCulture), geoScale));
            }).ToArray();
            Attribute[] attributes = Enumerable.Range(0, 5).Select(i => new Attribute((ushort)(i + 1), fields[i].Trim())).ToArray();
            return new SVSForm(points, attributes);
        }
    }

    /// <summary>
    /// One attribute of a segment; its value is given by ToString().
    /// </summary>
    public class Attribute
    {
        public const ushort RoadName = 1;
        public const ushort City = 2;
        public const ushort PostalCode = 3;
        public const ushort FirstCivicNumber = 4;
        public const ushort LastCivicNumber = 5;

        private readonly string m_value;

        internal Attribute(ushort code, string value)
        {
            Code = code;
            m_value = value;
        }

        public ushort Code { get; }

        public override string ToString()
        {
            return m_value;
        }
    }

    /// <summary>
    /// A rectangle in map units, built from any two opposite corners and compared by value.
    /// </summary>
    public readonly record struct GeoRect
    {
        public GeoRect(GeoPoint corner1, GeoPoint corner2)
        {
            Min = new GeoPoint(Math.Min(corner1.X, corner2.X), Math.Min(corner1.Y, corner2.Y));
            Max = new GeoPoint(Math.Max(corner1.X, corner2.X), Math.Max(corner1.Y, corner2.Y));
        }

        public GeoPoint Min { get; }

        public GeoPoint Max { get; }

        public bool Contains(GeoPoint point)
        {
            return point.X >= Min.X && point.X <= Max.X && point.Y >= Min.Y && point.Y <= Max.Y;
        }

        internal bool Intersects(GeoRect other)
        {
            return other.Min.X <= Max.X && other.Max.X >= Min.X && other.Min.Y <= Max.Y && other.Max.Y >= Min.Y;
        }
    }
}
