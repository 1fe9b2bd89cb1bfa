// Stand-in for the Android part of Xamarin.Forms.GoogleMaps: FormsGoogleMaps.Init with its
// PlatformConfig, the bitmap descriptor factories, and the Play Services BitmapDescriptor (a native
// marker icon).
using System;
using System.Linq;
using Android.App;
using Android.OS;
using Xamarin.Forms.GoogleMaps.Android;
using Xamarin.Forms.GoogleMaps.Android.Factories;

namespace Xamarin
{
    public static class FormsGoogleMaps
    {
        public static bool IsInitialized { get; private set; }

        /// <summary>The configuration the map renderers use (set by Init).</summary>
        public static PlatformConfig Config { get; private set; } = new PlatformConfig();

        public static void Init(Activity activity, Bundle bundle, PlatformConfig config = null)
        {
            Config = config ?? new PlatformConfig();
            IsInitialized = true;
        }
    }
}

namespace Xamarin.Forms.GoogleMaps.Android
{
    public sealed class PlatformConfig
    {
        /// <summary>Turns pin icons into native icons; the default factory when unset.</summary>
        public IBitmapDescriptorFactory BitmapDescriptorFactory { get; set; }
    }
}

namespace Xamarin.Forms.GoogleMaps.Android.Factories
{
    public interface IBitmapDescriptorFactory
    {
        global::Android.Gms.Maps.Model.BitmapDescriptor ToNative(BitmapDescriptor descriptor);
    }

    /// <summary>Makes a new native icon for each call: a coloured default marker, or the view drawn.</summary>
    public sealed class DefaultBitmapDescriptorFactory : IBitmapDescriptorFactory
    {
        public static DefaultBitmapDescriptorFactory Instance { get; } = new DefaultBitmapDescriptorFactory();

        DefaultBitmapDescriptorFactory()
        {
        }

        public global::Android.Gms.Maps.Model.BitmapDescriptor ToNative(BitmapDescriptor descriptor)
        {
            if (descriptor == null)
                throw new ArgumentNullException(nameof(descriptor));
            switch (descriptor.Type)
            {
                case BitmapDescriptorType.Default:
                    return global::Android.Gms.Maps.Model.BitmapDescriptor.DefaultMarker((float)(descriptor.Color.Hue * 360));
                default:
                    return global::Android.Gms.Maps.Model.BitmapDescriptor.FromView(descriptor.View);
            }
        }
    }
}

namespace Android.Gms.Maps.Model
{
    /// <summary>A native marker icon: a hue for the default marker, or a drawing of a view.</summary>
    public sealed class BitmapDescriptor : Java.Lang.Object
    {
        BitmapDescriptor(string description)
        {
            Description = description;
        }

        public string Description { get; }

        internal static BitmapDescriptor DefaultMarker(float hue) => new BitmapDescriptor("marker hue " + Math.Round(hue));

        /// <summary>Draws the view: here, its texts, which is what the screen shows of it.</summary>
        internal static BitmapDescriptor FromView(Xamarin.Forms.View view)
        {
            var texts = new System.Collections.Generic.List<string>();
            foreach (var element in new Xamarin.Forms.Element[] { view }.Concat(((Xamarin.Forms.IElementController)view).Descendants()))
                if (element is Xamarin.Forms.Label label && !string.IsNullOrEmpty(label.Text))
                    texts.Add(label.Text);
            return new BitmapDescriptor("view " + string.Join(" ", texts));
        }

        public override string ToString() => Description;
    }
}
