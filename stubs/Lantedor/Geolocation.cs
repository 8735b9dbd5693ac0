// Stand-in for the host mapping SDK (Lantedor.Geolocation), which cannot be had: only the members
// that the plug-in uses.
using System;
using Lantedor.Geometry;

namespace Lantedor.Geolocation
{
    /// <summary>
    /// A compass heading: 0 is north, clockwise.
    /// </summary>
    public struct Heading
    {
        public Heading(double degrees) : this(degrees, AngleUnit.Degree)
        {
        }

        public Heading(double value, AngleUnit unit)
        {
            double degrees = unit == AngleUnit.Radian ? value * 180 / Math.PI : value;
            MapDegree = ((degrees % 360) + 360) % 360;
        }

        /// <summary>
        /// The heading in degrees, in [0, 360).
        /// </summary>
        public double MapDegree { get; }

        /// <summary>
        /// The signed difference, in (-180, 180] degrees.
        /// </summary>
        public static Angle operator -(Heading a, Heading b)
        {
            double delta = (a.MapDegree - b.MapDegree) % 360;
            if (delta > 180)
            {
                delta -= 360;
            }
            else if (delta <= -180)
            {
                delta += 360;
            }

            return new Angle(delta);
        }
    }
}
