/*
 * Builds map polygons for SECA or pirate areas from embedded JSON resources. GetFileName picks the
 * resource, and the JSON is parsed into Seca records. Every coordinate ring in those records
 * becomes one polygon that is not clickable, has no border and is filled with the colour from
 * GetColor.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using DistanceMobileCore.Lib;
using DistanceMobileCore.Types;
using Polygon = Xamarin.Forms.GoogleMaps.Polygon;

namespace DistanceMobileCore {
    public static class AreaManager {
        public enum AreaType {
            SECA,
            PIRATE
        }

        private static string GetFileName(AreaType areaType) {
            if (areaType == AreaType.SECA) {
                return "SECA_Area.json";
            }

            if (areaType == AreaType.PIRATE) {
                return "PIRATE_Area.json";
            }
            
            // Any value outside the two enum members, such as a cast integer, stops here before
            // any resource is read.
            throw new Exception("GetFileName");
        }

        private static Color GetColor(AreaType areaType) {
            if (areaType == AreaType.SECA) {
                // An alpha of 50 out of 255 keeps the fill mostly transparent so the map shows
                // through. SECA areas are green and pirate areas are red.
                return Color.FromRgba(0, 128, 0, 50);
            } else if (areaType == AreaType.PIRATE) {
                return Color.FromRgba(128, 0, 0, 50);
            }
            // This is an opaque black fallback. GetAreaPolygons never reaches it, because
            // GetFileName has already rejected every value except the two members.
            return Color.FromRgba(0, 0, 0, 255);
        }

        public static IEnumerable<Polygon> GetAreaPolygons(AreaType areaType) {
            var ret = new List<Polygon>();

            var data = JsonLib.Deserialize<IList<Seca>>(CSharpEmbeddedResourceManager.ReadStringResource(GetFileName(areaType)));
            
            foreach (var unit in data) {
                foreach (var coordinates in unit.Coordinates) {
                    var polygon = new Polygon {
                        IsClickable = false,
                        StrokeWidth = 0,
                        FillColor = GetColor(areaType)
                    };
                    foreach (var position in coordinates) {
                        if (areaType == AreaType.PIRATE) {
                            // Position takes latitude first. For pirate data, index 1 is used as
                            // latitude, while SECA data uses index 0, so the two files store each
                            // point in opposite order.
                            polygon.Positions.Add(new Position(position[1], position[0]));
                        } else {
                            polygon.Positions.Add(new Position(position[0], position[1]));    
                        }
                    }
                    ret.Add(polygon);
                }
            }

            return ret;
        }
    }
}
