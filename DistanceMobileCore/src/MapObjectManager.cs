/*
 * Holds app-wide map state in static properties: one MapObject for typhoon drawings, one for
 * ports, and the latest distance result. MapObject groups the polylines, pins and circles of one
 * layer. Each starts as an empty list, and a setter replaces a list outright.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using DistanceMobileCore.Types;

namespace DistanceMobileCore
{
    public static class MapObjectManager
    {
        static MapObject typhoon = new MapObject();
        static MapObject ports = new MapObject();
        /// <summary>
        /// Null until a distance result is assigned.
        /// </summary>
        static GetDistanceResult getDistanceResult;

        public static MapObject Typhoon { get => typhoon; set => typhoon = value; }
        public static MapObject Ports { get => ports; set => ports = value; }
        public static GetDistanceResult GetDistanceResult { get => getDistanceResult; set => getDistanceResult = value; }
    }

    //Map Object Class for Manage map objects....
    public class MapObject
    {
        private IList<Polyline> polylines = new List<Polyline>();
        private IList<Pin> pins = new List<Pin>();
        private IList<Circle> circles = new List<Circle>();

        public IList<Polyline> Polylines { get => polylines; set => polylines = value; }
        public IList<Pin> Pins { get => pins; set => pins = value; }
        public IList<Circle> Circles { get => circles; set => circles = value; }
    }
}
