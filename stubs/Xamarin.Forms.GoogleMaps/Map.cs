// Stand-in for Xamarin.Forms.GoogleMaps Map: a Xamarin.Forms view that keeps the pins, lines,
// areas and circles in observable collections, keeps the camera position, and raises the pin and
// camera events when the device (stubs/AndroidHost through the Android part) reports a tap or a
// finished camera move.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms.GoogleMaps.Helpers;

namespace Xamarin.Forms.GoogleMaps
{
    public sealed class UiSettings
    {
        public bool ZoomControlsEnabled { get; set; } = true;

        public bool RotateGesturesEnabled { get; set; } = true;
    }

    public class Map : View
    {
        public static readonly BindableProperty InitialCameraUpdateProperty = BindableProperty.Create(
            nameof(InitialCameraUpdate), typeof(CameraUpdate), typeof(Map),
            CameraUpdateFactory.NewPositionZoom(new Position(41.89, 12.49), 10),
            propertyChanged: (bindable, oldValue, newValue) => ((Map)bindable).OnInitialCameraUpdateChanged());

        readonly ObservableCollection<Pin> pins = new ObservableCollection<Pin>();
        readonly ObservableCollection<Polyline> polylines = new ObservableCollection<Polyline>();
        readonly ObservableCollection<Polygon> polygons = new ObservableCollection<Polygon>();
        readonly ObservableCollection<Circle> circles = new ObservableCollection<Circle>();
        bool cameraMoved;

        public Map()
        {
            CameraPosition = InitialCameraUpdate.CameraPosition;
        }

        public event EventHandler<PinClickedEventArgs> PinClicked;

        public event EventHandler<InfoWindowClickedEventArgs> InfoWindowClicked;

        public event EventHandler<CameraIdledEventArgs> CameraIdled;

        /// <summary>Observable, so a renderer can follow additions and removals.</summary>
        public IList<Pin> Pins => pins;

        public IList<Polyline> Polylines => polylines;

        public IList<Polygon> Polygons => polygons;

        public IList<Circle> Circles => circles;

        public UiSettings UiSettings { get; } = new UiSettings();

        [TypeConverter(typeof(CameraUpdateConverter))]
        public CameraUpdate InitialCameraUpdate
        {
            get => (CameraUpdate)GetValue(InitialCameraUpdateProperty);
            set => SetValue(InitialCameraUpdateProperty, value);
        }

        /// <summary>Where the camera is now.</summary>
        public CameraPosition CameraPosition { get; private set; }

        /// <summary>The pin whose info window is open, or null.</summary>
        public Pin SelectedPin { get; set; }

        void OnInitialCameraUpdateChanged()
        {
            // The initial update only places the camera until the camera has been moved.
            if (!cameraMoved && InitialCameraUpdate != null)
                CameraPosition = InitialCameraUpdate.CameraPosition;
        }

        public Task MoveCamera(CameraUpdate cameraUpdate)
        {
            ApplyCamera(cameraUpdate);
            return Task.CompletedTask;
        }

        public Task<AnimationStatus> AnimateCamera(CameraUpdate cameraUpdate, TimeSpan? duration = null)
        {
            ApplyCamera(cameraUpdate);
            return Task.FromResult(AnimationStatus.Finished);
        }

        void ApplyCamera(CameraUpdate cameraUpdate)
        {
            if (cameraUpdate == null)
                throw new ArgumentNullException(nameof(cameraUpdate));
            cameraMoved = true;
            SendCameraIdled(cameraUpdate.CameraPosition);
        }

        /// <summary>Called when the camera stops (after a move by code or by the user's gesture).</summary>
        public void SendCameraIdled(CameraPosition position)
        {
            cameraMoved = true;
            CameraPosition = position;
            CameraIdled?.Invoke(this, new CameraIdledEventArgs(position));
        }

        /// <summary>
        /// Called when the user taps a pin. Unless a handler sets Handled, the pin is selected and
        /// its info window opens. Returns whether a handler took the tap.
        /// </summary>
        public bool SendPinClicked(Pin pin)
        {
            if (!IsEnabled)
                return false;
            var args = new PinClickedEventArgs(pin);
            PinClicked?.Invoke(this, args);
            if (!args.Handled)
                SelectedPin = pin;
            return args.Handled;
        }

        /// <summary>Called when the user taps the open info window of a pin.</summary>
        public void SendInfoWindowClicked(Pin pin)
        {
            if (!IsEnabled)
                return;
            InfoWindowClicked?.Invoke(this, new InfoWindowClickedEventArgs(pin));
        }
    }
}
