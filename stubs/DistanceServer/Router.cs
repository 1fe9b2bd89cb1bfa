// Stands in for the routing server's distance engine: each leg is the great circle between the two
// named places, with waypoints along it, SECA flags and the SECA distance from the areas that the app
// draws (DistanceMobileCore/Resources/SECA_Area.json). It does not route around land, and the
// canal, piracy and SECA-bypass options of the request do not change the route.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace DistanceServer
{
    public class Router
    {
        private const double EarthRadiusNm = 3440.065;
        private const double WaypointStepNm = 250;
        private const double SampleStepNm = 5;

        // Each outline is a list of (lat, lon) corners; outlines do not cross the antimeridian.
        private readonly List<(double Lat, double Lon)[]> secaAreas;

        public Router(JArray areas)
        {
            secaAreas = areas.SelectMany(a => a["Coordinates"]).Select(o => o.Select(c => ((double)c[0], (double)c[1])).ToArray()).ToList();
        }

        public JObject Leg(string fromName, (double Lat, double Lon) from, string toName, (double Lat, double Lon) to)
        {
            var distance = Distance(from, to);

            var wayPoints = new JArray();
            var parts = Math.Max(1, (int)Math.Ceiling(distance / WaypointStepNm));
            for (var i = 0; i <= parts; i++)
            {
                var p = Interpolate(from, to, (double)i / parts);
                wayPoints.Add(new JObject
                {
                    ["NAME"] = i == 0 ? fromName : i == parts ? toName : "",
                    ["LAT"] = Math.Round(p.Lat, 4),
                    ["LON"] = Math.Round(p.Lon, 4),
                    ["SECA"] = InSeca(p)
                });
            }

            // The SECA distance is measured on short steps whose midpoints lie in an area.
            var samples = Math.Max(1, (int)Math.Ceiling(distance / SampleStepNm));
            var seca = Enumerable.Range(0, samples).Count(j => InSeca(Interpolate(from, to, (j + 0.5) / samples))) * distance / samples;

            return new JObject
            {
                ["FROM"] = fromName,
                ["TO"] = toName,
                ["DISTANCE"] = Math.Round(distance, 1),
                ["SECA_DISTANCE"] = Math.Round(seca, 1),
                ["WAY_POINT"] = wayPoints
            };
        }

        public bool InSeca((double Lat, double Lon) p) => secaAreas.Any(area => Contains(area, p));

        // Ray casting along the latitude line of p.
        private static bool Contains((double Lat, double Lon)[] area, (double Lat, double Lon) p)
        {
            var inside = false;
            for (int i = 0, j = area.Length - 1; i < area.Length; j = i++)
            {
                if ((area[i].Lat > p.Lat) != (area[j].Lat > p.Lat) &&
                    p.Lon < (area[j].Lon - area[i].Lon) * (p.Lat - area[i].Lat) / (area[j].Lat - area[i].Lat) + area[i].Lon)
                {
                    inside = !inside;
                }
            }
            return inside;
        }

        private static double Rad(double d) => d * Math.PI / 180;

        private static double Central((double Lat, double Lon) a, (double Lat, double Lon) b)
        {
            var h = Math.Pow(Math.Sin(Rad(b.Lat - a.Lat) / 2), 2) +
                    Math.Cos(Rad(a.Lat)) * Math.Cos(Rad(b.Lat)) * Math.Pow(Math.Sin(Rad(b.Lon - a.Lon) / 2), 2);
            return 2 * Math.Asin(Math.Min(1, Math.Sqrt(h)));
        }

        public static double Distance((double Lat, double Lon) a, (double Lat, double Lon) b) => EarthRadiusNm * Central(a, b);

        /// <summary>The point at fraction f of the great circle from a to b.</summary>
        public static (double Lat, double Lon) Interpolate((double Lat, double Lon) a, (double Lat, double Lon) b, double f)
        {
            var d = Central(a, b);
            if (d < 1e-12)
            {
                return a;
            }

            var wa = Math.Sin((1 - f) * d) / Math.Sin(d);
            var wb = Math.Sin(f * d) / Math.Sin(d);
            var x = wa * Math.Cos(Rad(a.Lat)) * Math.Cos(Rad(a.Lon)) + wb * Math.Cos(Rad(b.Lat)) * Math.Cos(Rad(b.Lon));
            var y = wa * Math.Cos(Rad(a.Lat)) * Math.Sin(Rad(a.Lon)) + wb * Math.Cos(Rad(b.Lat)) * Math.Sin(Rad(b.Lon));
            var z = wa * Math.Sin(Rad(a.Lat)) + wb * Math.Sin(Rad(b.Lat));
            return (Math.Atan2(z, Math.Sqrt(x * x + y * y)) * 180 / Math.PI, Math.Atan2(y, x) * 180 / Math.PI);
        }
    }
}
