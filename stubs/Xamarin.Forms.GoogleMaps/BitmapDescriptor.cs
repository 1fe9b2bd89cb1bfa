// Stand-in for Xamarin.Forms.GoogleMaps BitmapDescriptor and BitmapDescriptorFactory: a pin icon,
// either the default marker in a colour or a Xamarin.Forms view. The Android part turns it into a
// native icon through PlatformConfig.BitmapDescriptorFactory.
namespace Xamarin.Forms.GoogleMaps
{
    public enum BitmapDescriptorType
    {
        Default,
        View
    }

    public sealed class BitmapDescriptor
    {
        internal BitmapDescriptor(BitmapDescriptorType type, string id)
        {
            Type = type;
            Id = id ?? string.Empty;
        }

        public BitmapDescriptorType Type { get; }

        /// <summary>Cache key chosen by the caller; a default marker without one is keyed by its colour.</summary>
        public string Id { get; }

        public Color Color { get; private set; }

        public View View { get; private set; }

        internal static BitmapDescriptor Default(Color color, string id) =>
            new BitmapDescriptor(BitmapDescriptorType.Default, id) { Color = color };

        internal static BitmapDescriptor FromView(View view, string id) =>
            new BitmapDescriptor(BitmapDescriptorType.View, id) { View = view };
    }

    public static class BitmapDescriptorFactory
    {
        public static BitmapDescriptor DefaultMarker(Color color, string id = null) => BitmapDescriptor.Default(color, id ?? "DefaultMarker " + color.ToHex());

        public static BitmapDescriptor FromView(View view, string id = null) => BitmapDescriptor.FromView(view, id);
    }
}
