// Stand-in for Xamarin.Forms.GoogleMaps CameraPosition, CameraUpdate, CameraUpdateFactory, the
// map's event args and the XAML converter for InitialCameraUpdate.
using System;
using System.Globalization;
using System.Linq;

namespace Xamarin.Forms.GoogleMaps
{
    public sealed class CameraPosition
    {
        public CameraPosition(Position target, double zoom, double bearing = 0, double tilt = 0)
        {
            Target = target;
            Zoom = zoom;
            Bearing = bearing;
            Tilt = tilt;
        }

        public Position Target { get; }

        public double Zoom { get; }

        public double Bearing { get; }

        public double Tilt { get; }
    }

    public sealed class CameraUpdate
    {
        internal CameraUpdate(CameraPosition cameraPosition) => CameraPosition = cameraPosition;

        public CameraPosition CameraPosition { get; }
    }

    public static class CameraUpdateFactory
    {
        public static CameraUpdate NewPositionZoom(Position position, double zoom) =>
            new CameraUpdate(new CameraPosition(position, zoom));

        public static CameraUpdate NewCameraPosition(CameraPosition cameraPosition) =>
            new CameraUpdate(cameraPosition ?? throw new ArgumentNullException(nameof(cameraPosition)));
    }

    public enum AnimationStatus
    {
        Canceled,
        Finished
    }

    public sealed class PinClickedEventArgs : EventArgs
    {
        internal PinClickedEventArgs(Pin pin) => Pin = pin;

        public Pin Pin { get; }

        /// <summary>Set by a handler to stop the map from selecting the pin and opening its info window.</summary>
        public bool Handled { get; set; }
    }

    public sealed class InfoWindowClickedEventArgs : EventArgs
    {
        internal InfoWindowClickedEventArgs(Pin pin) => Pin = pin;

        public Pin Pin { get; }
    }

    public sealed class CameraIdledEventArgs : EventArgs
    {
        internal CameraIdledEventArgs(CameraPosition position) => Position = position;

        public CameraPosition Position { get; }
    }
}

namespace Xamarin.Forms.GoogleMaps.Helpers
{
    /// <summary>
    /// Reads "lat, lon[, zoom[, bearing[, tilt]]]" (invariant numbers), e.g. "36, 128, 4, 0, 0".
    /// </summary>
    public sealed class CameraUpdateConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            var parts = value?.Split(',').Select(p => p.Trim()).ToArray();
            if (parts == null || parts.Length < 2 || parts.Length > 5)
                throw new InvalidOperationException($"Cannot convert \"{value}\" into {typeof(CameraUpdate)}");

            var numbers = parts.Select(p => double.Parse(p, NumberStyles.Float, CultureInfo.InvariantCulture)).ToArray();
            double At(int i) => i < numbers.Length ? numbers[i] : 0;
            return CameraUpdateFactory.NewCameraPosition(
                new CameraPosition(new Position(numbers[0], numbers[1]), At(2), At(3), At(4)));
        }
    }
}
