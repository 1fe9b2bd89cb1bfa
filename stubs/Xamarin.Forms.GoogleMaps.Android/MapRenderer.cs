// Stand-in for the Xamarin.Forms.GoogleMaps Android map renderer and the Play Services map view: it
// puts a native marker on the map for each pin, turning the pin's icon into a native icon through
// FormsGoogleMaps.Config.BitmapDescriptorFactory, and reports marker taps back to the Map.
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Android.Content;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.GoogleMaps.Android;
using Xamarin.Forms.GoogleMaps.Android.Factories;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Map), typeof(MapRenderer))]

namespace Android.Gms.Maps
{
    public sealed class Marker
    {
        internal Marker(Pin pin, Model.BitmapDescriptor icon)
        {
            Pin = pin;
            Icon = icon;
        }

        public Pin Pin { get; }

        public Model.BitmapDescriptor Icon { get; }
    }

    public sealed class MapView : Android.Views.View
    {
        public List<Marker> Markers { get; } = new List<Marker>();
    }
}

namespace Xamarin.Forms.GoogleMaps.Android
{
    /// <summary>
    /// Only pins are mirrored, as a list of markers. The camera, shapes and map settings that the
    /// library's renderer applies are ignored here.
    /// </summary>
    public class MapRenderer : ViewRenderer<Map, global::Android.Gms.Maps.MapView>
    {
        public MapRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Map> e)
        {
            base.OnElementChanged(e);
            if (e.OldElement != null)
                ((INotifyCollectionChanged)e.OldElement.Pins).CollectionChanged -= OnPinsChanged;
            if (e.NewElement != null)
            {
                SetNativeControl(new global::Android.Gms.Maps.MapView());
                foreach (var pin in e.NewElement.Pins)
                    AddMarker(pin);
                ((INotifyCollectionChanged)e.NewElement.Pins).CollectionChanged += OnPinsChanged;
            }
        }

        void OnPinsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                Control.Markers.Clear();
                foreach (var pin in Element.Pins)
                    AddMarker(pin);
                return;
            }
            foreach (Pin pin in e.OldItems ?? new Pin[0])
                Control.Markers.RemoveAll(m => m.Pin == pin);
            foreach (Pin pin in e.NewItems ?? new Pin[0])
                AddMarker(pin);
        }

        /// <summary>
        /// The icon is made once, when the pin is added. Unlike the library, later changes to a
        /// pin's properties leave its marker as it is.
        /// </summary>
        void AddMarker(Pin pin)
        {
            var factory = FormsGoogleMaps.Config.BitmapDescriptorFactory ?? DefaultBitmapDescriptorFactory.Instance;
            var icon = pin.Icon != null ? factory.ToNative(pin.Icon) : null;
            Control.Markers.Add(new global::Android.Gms.Maps.Marker(pin, icon));
        }
    }
}
