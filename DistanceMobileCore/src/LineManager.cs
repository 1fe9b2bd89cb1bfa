/*
 * Turns a list of geographic points into Google Maps polylines that follow great-circle arcs. Each
 * pair of neighbouring points is split into intermediate points through GeoLib, so the drawn line
 * bends along the arc instead of running straight across the map. Stroke width comes from the line
 * type, and colour comes from a caller-supplied list or from the LineColor mapping. The only
 * shared state is the read-only step distance.
 */
using DistanceMobileCore.Lib;
using DistanceMobileCore.Types;
using System.Collections.Generic;
using Xamarin.Forms.GoogleMaps;

namespace DistanceMobileCore
{
    /// <summary>
    /// 航跡管理
    /// </summary>
    public static class LineManager
    {
        /// <summary>
        /// 航跡の色取得
        /// </summary>
        public static Xamarin.Forms.Color GetLineColor(LineColor lineColor)
        {
            if (lineColor == LineColor.NORMAL)
            {
                return Xamarin.Forms.Color.Red;
            }
            if (lineColor == LineColor.SECA)
            {
                // SECA maps to a mid green, RGB (0, 128, 0); any other value falls back to red.
                return Xamarin.Forms.Color.FromRgb(0, 128, 0);
            }
            return Xamarin.Forms.Color.Red;
        }

        /// <summary>
        /// 航跡の太さ取得
        /// </summary>
        public static float GetLineWidth(LineType lineType)
        {
            if (lineType == LineType.ROUTE)
            {
                return 3;
            }
            else if (lineType == LineType.TYPHOON)
            {
                // Typhoon lines are drawn twice as thick as routes; any other type gets width 3.
                return 6;
            }
            return 3;
        }

        /// <summary>
        /// 航跡線の作成
        /// </summary>
        /// <param name="color">線の Color</param>
        /// <param name="pointList">地点リスト</param>
        /// <returns>航海線</returns>
        private static Polyline CreateLine(LineType lineType, Xamarin.Forms.Color color, IList<GeoPoint> pointList)
        {
            Polyline polyline = new Polyline();
            // Every segment's points go into a single polyline, so each inner point is added
            // twice: once as the end of one segment and once as the start of the next.
            for (int index = 0; index < pointList.Count - 1; index++)
            {
                foreach (var point in DivideGreatCircle(pointList[index], pointList[index + 1]))
                {
                    polyline.Positions.Add(new Position(point.Latitude, point.Longitude));
                }
            }
            polyline.StrokeWidth = GetLineWidth(lineType);
            polyline.StrokeColor = color;
            return polyline;
        }

        /// <summary>
        /// 航跡線を指定地点に沿って作成（色：期間による）
        /// カラーリスト長 <= 正規化された地点リストであること
        /// </summary>
        /// <param name="colorList">色情報リスト</param>
        /// <param name="pointList">地点リスト</param>
        /// <returns>線</returns>
        public static IEnumerable<Polyline> DrawMultiColorLine(LineType lineType, IList<Xamarin.Forms.Color> colorList, IList<GeoPoint> pointList)
        {
            List<Polyline> polylines = new List<Polyline>();

            // Each consecutive pair gets its own polyline so it can carry its own colour; zero or
            // one point yields an empty result.
            for (int i = 0; i < pointList.Count - 1; i++)
            {
                Polyline polyline = new Polyline();
                foreach (var point in DivideGreatCircle(pointList[i], pointList[i + 1]))
                {
                    polyline.Positions.Add(new Position(point.Latitude, point.Longitude));
                }
                polyline.StrokeWidth = GetLineWidth(lineType);
                // colorList needs at least pointList.Count - 1 entries, because segment i takes
                // colour i.
                polyline.StrokeColor = colorList[i];
                polylines.Add(polyline);
            }

            return polylines;
        }

        /// <summary>
        /// 大圏航路区間を指定した区間距離で分割する
        /// </summary>
        /// <param name="pointFrom">始点</param>
        /// <param name="pointTo">終点</param>
        /// <returns>始点〜終点までの座標点リスト</returns>
        private static List<GeoPoint> DivideGreatCircle(GeoPoint pointFrom, GeoPoint pointTo)
        {
            var pointList = new List<GeoPoint>();

            pointList.Add(pointFrom);

            // len is the number of DivideDistance steps along the arc and may be fractional.
            double len = GeoLib.CalcGreatCircleDistance(pointFrom, pointTo) / DivideDistance;

            // With a distance of 250, len is 2.5, so i takes 0, 1 and 2, giving fractions 0, 0.4
            // and 0.8. With a distance of 0, the loop is skipped.
            for (int i = 0; i < len; i++)
            {
                GeoPoint interpolatePoint = GeoLib.GetGreatCirclePoint(pointFrom, pointTo, i / len);
                pointList.Add(new GeoPoint(interpolatePoint.Latitude, interpolatePoint.Longitude));
            }

            // The end point is appended explicitly, because the loop's fractions never reach 1.
            pointList.Add(pointTo);

            return pointList;
        }

        /// <summary>
        /// 航跡の種類
        /// </summary>
        public enum LineType
        {
            ROUTE,
            TYPHOON
        }

        /// <summary>
        /// 航跡の色
        /// </summary>
        public enum LineColor
        {
            NORMAL,
            SECA
        }

        /// <summary>
        /// 地点間をこの区間で分割する
        /// </summary>
        private static readonly double DivideDistance = 100;
    }
}
