// Stand-in for Xamarin.Forms.GoogleMaps Pin, Polyline, Polygon and Circle: the map's model
// objects. Pin is a BindableObject so callers can attach values through bindable properties.
using System.Collections.Generic;

namespace Xamarin.Forms.GoogleMaps
{
    public class Pin : BindableObject
    {
        public string Label { get; set; }

        public string Address { get; set; }

        public Position Position { get; set; }

        public BitmapDescriptor Icon { get; set; }

        /// <summary>The icon point placed on Position, as fractions of the icon (0.5, 1 = bottom centre).</summary>
        public Point Anchor { get; set; } = new Point(0.5, 1.0);

        public object Tag { get; set; }

        public bool IsVisible { get; set; } = true;
    }

    public class Polyline
    {
        public IList<Position> Positions { get; } = new List<Position>();

        public float StrokeWidth { get; set; } = 1f;

        public Color StrokeColor { get; set; } = Color.Blue;

        public object Tag { get; set; }
    }

    public class Polygon
    {
        public IList<Position> Positions { get; } = new List<Position>();

        public float StrokeWidth { get; set; } = 1f;

        public Color StrokeColor { get; set; } = Color.Blue;

        public Color FillColor { get; set; } = Color.Blue;

        public bool IsClickable { get; set; }

        public object Tag { get; set; }
    }

    public class Circle
    {
        public Position Center { get; set; }

        public Distance Radius { get; set; }

        public float StrokeWidth { get; set; } = 1f;

        public Color StrokeColor { get; set; } = Color.Blue;

        public Color FillColor { get; set; } = Color.Blue;

        public object Tag { get; set; }
    }

    /// <summary>A length on the map, kept in metres.</summary>
    public readonly struct Distance
    {
        public Distance(double meters) => Meters = meters;

        public double Meters { get; }

        public static Distance FromMeters(double meters) => new Distance(meters);

        public static Distance FromKilometers(double kilometers) => new Distance(kilometers * 1000);
    }
}
