/*
 * Turns computed distance results into Xamarin.Forms.GoogleMaps overlays. DrawDistanceRoute copies
 * the route totals into a DistanceMapDraw and draws each leg's polylines through the private
 * overload. That overload colours each waypoint by whether it lies in a SECA, and adds a
 * routing-point pin to the shared DistanceMapDraw wherever a waypoint name matches a requested
 * port name. DrawPorts separately builds a marker and a name label for every port.
 */
namespace DistanceMobileCore
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using DistanceMobileCore.MapMarker;
    using DistanceMobileCore.Types;

    using Xamarin.Forms;
    using Xamarin.Forms.GoogleMaps;

    public static class DistanceRouteDrawManager
    {
        /// <summary>
        /// ports supplies the names matched against waypoints; an empty distanceList leaves
        /// Polylines, Pins, Center and RoutingPoints at their DistanceMapDraw defaults.
        /// </summary>
        public static DistanceMapDraw DrawDistanceRoute(IEnumerable<IPort> ports, DistanceList distanceList)
        {
            List<Port> portList;
            Port portToAdd;
            Port port;

            DistanceMapDraw distanceMapDraw = new DistanceMapDraw();
            distanceMapDraw.TotalDistance = distanceList.TotalDistance;
            distanceMapDraw.TotalSecaDistance = distanceList.TotalSecaDistance;

            // Duration 계산..
            distanceMapDraw.Duration = 0.1234;

            List<string> rpNames = new List<string>();

            portList = new List<Port>();
            foreach (IPort p in ports)
            {
                portToAdd = new Port();
                // Type is copied only when the item is a concrete Port; other IPort
                // implementations keep the new Port's default Type.
                port = p as Port;
                if (port != null)
                {
                    portToAdd.Type = port.Type;
                }

                portToAdd.Latitude = p.Latitude;
                portToAdd.Longitude = p.Longitude;
                // Every port name is collected, whatever its Type, for the case-insensitive match
                // against waypoint names.
                rpNames.Add(p.Name);
                portToAdd.Name = p.Name;
                portList.Add(portToAdd);
            }

            if (distanceList.Count > 0)
            {
                // SelectMany runs lazily, so each leg's pins are added to distanceMapDraw.Pins as
                // this loop reaches that leg, in leg order.
                foreach (Polyline polyline in distanceList.SelectMany(distanceData => DrawDistanceRoute(rpNames, distanceMapDraw, distanceData)))
                {
                    distanceMapDraw.Polylines.Add(polyline);
                }

                // center 추가.
                List<WayPoint> waypoints = distanceList[0].WayPointList;
                // Only the first leg's first waypoint is used; if that leg has no waypoints the
                // centre falls back to latitude 0, longitude 0.
                distanceMapDraw.Center = waypoints.Count > 0
                    ? new Position(waypoints[0].Latitude, waypoints[0].Longitude)
                    : new Position(0, 0);

                // Every leg's routing points; the map centres on the route once these are set.
                distanceMapDraw.RoutingPoints = distanceList.SelectMany(distanceData => distanceData.RoutingPointList).ToList();
            }

            return distanceMapDraw;
        }

        /// <summary>
        /// Returns two pins per port at the same position, so three ports give six pins: a PortPin
        /// marker of type PORT for routing-point ports and NONE_CLICK otherwise, then a NONE_CLICK
        /// TextPin showing the name.
        /// </summary>
        public static IEnumerable<Pin> DrawPorts(List<Port> portList)
        {
            BitmapDescriptor portPin;

            List<Pin> drewPins = new List<Pin>();

            MarkerManager.MarkerType markerType;
            foreach (Port port in portList)
            {
                markerType = port.Type == PortType.RoutingPoint ? MarkerManager.MarkerType.PORT : MarkerManager.MarkerType.NONE_CLICK;

                portPin = BitmapDescriptorFactory.FromView(new PortPin());
                drewPins.Add(
                    MarkerManager.DrawMarker(
                        markerType,
                        portPin,
                        new GeoPoint(port.Latitude, port.Longitude),
                        port.Name));

                // Text Pin.
                portPin = BitmapDescriptorFactory.FromView(new TextPin(port.Name));
                drewPins.Add(
                    MarkerManager.DrawMarker(
                        MarkerManager.MarkerType.NONE_CLICK,
                        portPin,
                        new GeoPoint(port.Latitude, port.Longitude),
                        port.Name));
            }

            return drewPins;
        }

        /// <summary>
        /// geo and colors are parallel lists with one entry per waypoint; waypoints outside, inside
        /// and inside a SECA give colors NORMAL, SECA, SECA.
        /// </summary>
        private static IEnumerable<Polyline> DrawDistanceRoute(IList<string> rpNames, DistanceMapDraw distanceMapDraw, DistanceData distanceData)
        {
            List<WayPoint> waypoints = distanceData.WayPointList;

            List<GeoPoint> geo = new List<GeoPoint>();
            List<Color> colors = new List<Color>();
            foreach (WayPoint waypoint in waypoints)
            {
                geo.Add(new GeoPoint(waypoint.Latitude, waypoint.Longitude));

                Color color = waypoint.IsInSeca
                    ? LineManager.GetLineColor(LineManager.LineColor.SECA)
                    : LineManager.GetLineColor(LineManager.LineColor.NORMAL);

                colors.Add(color);

                // Draw RP Pin.
                if (!string.IsNullOrEmpty(waypoint.Name) && rpNames.Contains(waypoint.Name, StringComparer.InvariantCultureIgnoreCase))
                {
                    BitmapDescriptor pin = BitmapDescriptorFactory.FromView(new RpPin());
                    distanceMapDraw.Pins.Add(
                        MarkerManager.DrawMarker(
                            MarkerManager.MarkerType.ROUTING_POINT,
                            pin,
                            waypoint.ToGeoPoint(),
                            waypoint.Name,
                            null,
                            MarkerManager.DistanceDataBindableProperty,
                            distanceData));
                }
            }

            // The polylines are returned, not stored; the public overload adds them to
            // distanceMapDraw.Polylines.
            return LineManager.DrawMultiColorLine(LineManager.LineType.ROUTE, colors, geo);
        }
    }
}
