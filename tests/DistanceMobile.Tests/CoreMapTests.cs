/*
 * Checks the core map helpers without a map or device: route drawing from distance legs, port
 * pins, great-circle line splitting, the geodesy helpers, the embedded area polygons and the
 * country list. Each test calls a static manager directly and inspects the
 * Xamarin.Forms.GoogleMaps objects it returns.
 */
using System;
using System.Linq;
using DistanceMobileCore;
using DistanceMobileCore.Lib;
using DistanceMobileCore.Types;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xunit;

namespace DistanceMobile.Tests
{
    public class CoreMapTests
    {
        /// <summary>
        /// Builds a leg between two port names with its waypoints in the order given.
        /// </summary>
        static DistanceData Leg(string from, string to, params WayPoint[] points)
        {
            var leg = new DistanceData { FromPort = from, ToPort = to };
            leg.WayPointList.AddRange(points);
            return leg;
        }

        [Fact]
        public void DrawDistanceRoute_DrawsLegsWithSecaColourAndRoutingPointPins()
        {
            var ports = new IPort[]
            {
                new Port { Name = "Busan", Latitude = 35.1, Longitude = 129.0 },
                new Port { Name = "Osaka", Latitude = 34.6, Longitude = 135.4 },
                new Port { Name = "Tokyo", Latitude = 35.6, Longitude = 139.8 },
            };
            // "BUSAN" differs from the port name only in case, and the second waypoint has no
            // name, so it gets no pin.
            var leg1 = Leg("Busan", "Osaka",
                new WayPoint(1, "BUSAN", 35.1, 129.0),
                new WayPoint(2, "", 34.0, 131.0) { IsInSeca = true },
                new WayPoint(3, "Osaka", 34.6, 135.4));
            var leg2 = Leg("Osaka", "Tokyo",
                new WayPoint(4, "Osaka", 34.6, 135.4),
                new WayPoint(5, "Tokyo", 35.6, 139.8));
            var legs = new DistanceList { leg1, leg2 };
            // The total is set by hand here, and the drawing is expected to pass it through
            // unchanged.
            legs.TotalDistance = 900;

            var draw = DistanceRouteDrawManager.DrawDistanceRoute(ports, legs);

            // One polyline per waypoint segment: 2 + 1; the segment from a SECA waypoint is green.
            Assert.Equal(3, draw.Polylines.Count);
            // The first segment starts at a waypoint outside SECA and is drawn red.
            Assert.Equal(Color.Red, draw.Polylines[0].StrokeColor);
            Assert.Equal(LineManager.GetLineColor(LineManager.LineColor.SECA), draw.Polylines[1].StrokeColor);
            Assert.Equal(900, draw.TotalDistance);
            // The centre equals the first waypoint, Busan.
            Assert.Equal(new Position(35.1, 129.0), draw.Center);

            // Pins only for waypoints named like a rotation port (case ignored), carrying their leg.
            Assert.Equal(new[] { "BUSAN", "Osaka", "Osaka", "Tokyo" }, draw.Pins.Select(p => p.Label));
            Assert.All(draw.Pins, p => Assert.Equal(MarkerManager.MarkerType.ROUTING_POINT, p.Tag));
            // Pin is a BindableObject, so the fourth pin, Tokyo, carries leg2 in a bindable
            // property.
            Assert.Same(leg2, draw.Pins[3].GetValue(MarkerManager.DistanceDataBindableProperty));
        }

        [Fact]
        public void DrawPorts_RoutingPointsGetClickablePins()
        {
            var pins = DistanceRouteDrawManager.DrawPorts(new System.Collections.Generic.List<Port>
            {
                new Port { Name = "RP1", Type = PortType.RoutingPoint },
                new Port { Name = "Busan", Type = PortType.Port },
            }).ToList();

            // Two ports give four pins, two per port; only the first and third are checked.
            Assert.Equal(4, pins.Count);
            Assert.Equal(MarkerManager.MarkerType.PORT, pins[0].Tag);
            Assert.Equal(MarkerManager.MarkerType.NONE_CLICK, pins[2].Tag);
        }

        [Fact]
        public void LineManager_DividesGreatCircleEveryHundredMiles()
        {
            // Both points lie on 45°N, 90° of longitude apart.
            var from = new GeoPoint(45, 0);
            var to = new GeoPoint(45, 90);
            var miles = GeoLib.CalcGreatCircleDistance(from, to);

            var line = LineManager.DrawMultiColorLine(LineManager.LineType.ROUTE, new[] { Color.Red }, new[] { from, to }).Single();

            // A 60° arc, 3,612.4 nm on WGS84 (the iteration runs until it converges): ends, plus one point per started 100 nm (the first repeats the start).
            Assert.InRange(miles, 3612.3, 3612.6);
            // With about 3,612.4 nm, Ceiling gives 37, so the line holds 39 positions.
            Assert.Equal(2 + (int)Math.Ceiling(miles / 100), line.Positions.Count);
            Assert.Equal(new Position(45, 90), line.Positions.Last());
            // A great circle between two points on 45°N bulges towards the pole (about 54.7°N mid-way).
            Assert.InRange(line.Positions.Max(p => p.Latitude), 54.0, 55.5);
            // Route lines are drawn 3 wide.
            Assert.Equal(3, LineManager.GetLineWidth(LineManager.LineType.ROUTE));
        }

        [Fact]
        public void GeoLib_PointsOnTheNinetiethMeridianAndAcrossTheAntimeridian()
        {
            // A great circle along 90°E or 90°W stays on that meridian.
            Assert.Equal(90, GeoLib.GetGreatCirclePoint(new GeoPoint(0, 90), new GeoPoint(20, 90), 0.5).Longitude, 6);
            Assert.Equal(-90, GeoLib.GetGreatCirclePoint(new GeoPoint(10, -90), new GeoPoint(30, -90), 0.25).Longitude, 6);

            // A rhumb point across 180° leaves the caller's points as they were.
            var from = new GeoPoint(0, 170);
            var to = new GeoPoint(0, -170);
            // The midpoint of 170 and −170 is on the antimeridian, which may come out as 180 or
            // −180, so only the absolute value is compared.
            Assert.Equal(180, Math.Abs(GeoLib.GetRhumblinePoint(from, to, 0.5).Longitude), 6);
            Assert.Equal((170d, -170d), (from.Longitude, to.Longitude));
        }

        [Fact]
        public void AreaManager_ReadsSecaAsLatLonAndPirateAsLonLat()
        {
            var seca = AreaManager.GetAreaPolygons(AreaManager.AreaType.SECA).ToList();
            var pirate = AreaManager.GetAreaPolygons(AreaManager.AreaType.PIRATE).ToList();

            // Four SECA polygons and two pirate polygons are read from embedded data.
            Assert.Equal(4, seca.Count);
            // The first pair of the SECA data is taken as latitude, longitude. The first pair of
            // the pirate data is read the other way round.
            Assert.Equal(new Position(57.75, 10.6), seca[0].Positions[0]);
            Assert.False(seca[0].IsClickable);
            Assert.Equal(2, pirate.Count);
            Assert.Equal(new Position(12.6, 43.3), pirate[0].Positions[0]);
            Assert.NotEqual(seca[0].FillColor, pirate[0].FillColor);
        }

        [Fact]
        public void CountryManager_ReadsEmbeddedCountryList()
        {
            // The country list is static and may already have been filled by another test, so it
            // is loaded only when empty. Wait blocks on the asynchronous load.
            if (CountryManager.Countries.Count == 0)
                CountryManager.GetCountryFromFile().Wait();

            Assert.Contains(CountryManager.Countries, c => c.Code == "KR" && c.Name.Contains("Korea"));
            // A lower-case country code still resolves to its country.
            Assert.Equal("Japan", new Port { CountryCode = "jp" }.Country.Name);
        }
    }
}
