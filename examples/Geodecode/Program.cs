/*
 * Reads "longitude latitude speed heading" lines from standard input, matches each against the
 * maps in the folder given as the only argument, and writes one "match" line and one "reverse"
 * line per input line. Main parses and checks each line, passes the position to the geodecoder's
 * ComputeMapMatching and ReverseGeocode with street blocks requested, and Print formats each
 * result.
 */
using System;
using System.Globalization;
using Lantedor.Geolocation;
using Lantedor.Geometry;
using Lantedor.Mapping.Engine.BeNomad;
using Lantedor.Mapping.Interface;

namespace Geodecode
{
    /// <summary>
    /// Does the host's part for the geodecoder: reads "longitude latitude speed heading" lines from
    /// standard input and prints the map matching and the reverse geocoding of each.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            // Exactly one argument, the maps folder, is required; anything else exits with code 1,
            // while reaching the end of input exits with 0.
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: Geodecode <maps folder>");
                return 1;
            }

            BeNomadGeodecoder geodecoder = new BeNomadGeodecoder(args[0], false);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                // A null separator splits on whitespace, and dropping empty entries lets runs of
                // spaces or tabs count as one.
                string[] parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                double[] values = new double[4];
                bool valid = parts.Length == 4;
                for (int i = 0; valid && i < 4; i++)
                {
                    // The invariant culture keeps '.' as the decimal mark on every machine, and
                    // the loop stops at the first part that fails to parse.
                    valid = double.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out values[i]);
                }

                if (!valid)
                {
                    Console.WriteLine("skipped: not four numbers: " + line);
                    continue;
                }

                Point2D location = new Point2D(values[0], values[1]);
                // The cast drops the speed's fraction, so 42.9 is passed as 42.
                Print("match", geodecoder.ComputeMapMatching(location, (ushort)values[2], new Heading(values[3]), true));
                Print("reverse", geodecoder.ReverseGeocode(location, true));
            }

            return 0;
        }

        private static void Print(string label, MapMatchingPoint point)
        {
            if (point == null)
            {
                Console.WriteLine(label + ": none");
                return;
            }

            // "0.######" keeps up to six decimals and drops trailing zeros, so 2.350000 prints as
            // 2.35.
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture,
                "{0}: {1} {2}, {3} {4} at {5:0.######} {6:0.######} heading {7:0.#} confidence {8:0.00} block {9} -> {10}",
                label, point.CivicNumber, point.StreetName, point.PostalCode, point.City, point.Location.X, point.Location.Y,
                point.RoadHeading.MapDegree, point.ConfidenceValue, point.StreetBlock.FromStreet, point.StreetBlock.ToStreet));
        }
    }
}
