using System.Collections.Generic;

namespace DistanceMobileCore.Types
{
    /// <summary>
    /// 点群。
    /// </summary>
    public class Polygon : List<GeoPoint>
    {
    }
}
