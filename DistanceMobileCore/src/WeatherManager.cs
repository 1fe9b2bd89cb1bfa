/*
 * Requests the typhoon list from the server, deserializes the JSON reply and builds one MapObject
 * from it: a coloured marker and circle for each point of each track, then that track's coloured
 * polylines. The finished object replaces MapObjectManager.Typhoon only after every track is
 * built, so a failed request, a non-200 result code or an exception while drawing leaves the
 * previous typhoon layer in place.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using DistanceMobileCore.Lib;
using DistanceMobileCore.Net.Protocols.Old;
using DistanceMobileCore.Types;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;

namespace DistanceMobileCore
{
    /// <summary>
    /// 태풍 정보 매니저
    /// </summary>
    public static class WeatherManager
    {
        private static readonly Uri typhoonUri = new Uri(ServerConfig.OldEdgeApiBaseUrl + "mobile/ReqTyphoonLists");

        /// <summary>
        /// Fetches the typhoon tracks and replaces MapObjectManager.Typhoon with one pin and one
        /// probability circle per track point and the track lines, coloured as the server sends them.
        /// </summary>
        public static async Task GetFromServer()
        {
            var response = await new HttpCommunicator().Post(typhoonUri, new GetTyphoonList());
            var typhoonResponse = JsonLib.Deserialize<TyphoonResponse>(response);

            // Any result code but 200 throws with the server's message before anything is drawn.
            if (typhoonResponse.ResultCode != 200)
            {
                throw new NPRuntimeException(typhoonResponse.ResultMessage);
            }

            var mapObject = new MapObject();
            foreach (var track in typhoonResponse.Typhoons)
            {
                foreach (var point in track)
                {
                    var color = Color.FromHex(point.Color);
                    // Each point's hex colour is parsed once and used for the marker, the circle's
                    // outline and its fill at 0.2 times its alpha; a radius of 50 gives 92,600 m.
                    mapObject.Pins.Add(MarkerManager.DrawMarker(MarkerManager.MarkerType.TYPHOON,
                        BitmapDescriptorFactory.DefaultMarker(color),
                        new GeoPoint(point.Lat, point.Lon), point.Name, point.TimeStr));
                    // The probability radius is in nautical miles.
                    mapObject.Circles.Add(new Circle
                    {
                        Center = new Position(point.Lat, point.Lon),
                        Radius = Distance.FromMeters(point.ProbabilityRadius * 1852d),
                        StrokeColor = color,
                        FillColor = color.MultiplyAlpha(0.2)
                    });
                }

                // Colours and positions go in as two lists in track order, one entry per point,
                // and every polyline returned is added.
                var line = LineManager.DrawMultiColorLine(LineManager.LineType.TYPHOON,
                    track.Select(point => Color.FromHex(point.Color)).ToList(),
                    track.Select(point => new GeoPoint(point.Lat, point.Lon)).ToList());
                foreach (var polyline in line)
                {
                    mapObject.Polylines.Add(polyline);
                }
            }

            MapObjectManager.Typhoon = mapObject;
        }

        private class GetTyphoonList : BaseProtocol
        {
        }
    }
}
