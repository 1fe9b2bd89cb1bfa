/*
 * Builds Google Maps pins for the app's marker kinds. DrawMarker fills in the icon, position,
 * label and address, and tags the pin with its MarkerType. It can also attach an object to the pin
 * through a bindable property such as DistanceDataBindableProperty.
 */
using DistanceMobileCore.Types;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;

namespace DistanceMobileCore
{
    public class MarkerManager
    {
        public enum MarkerType
        {
            PORT = 0, ROUTING_POINT, TYPHOON, ARROW, NONE_CLICK
        }

        public static readonly BindableProperty DistanceDataBindableProperty =
            BindableProperty.Create(nameof(DistanceDataBindableProperty), typeof(DistanceData), typeof(DistanceData));

        public static Pin DrawMarker(MarkerType markerType, BitmapDescriptor descriptor, GeoPoint coord, string title, string snippet = null,
            BindableProperty bindableProperty = null, object obj = null)
        {
            // A null descriptor falls back to a gray default marker.
            Pin pin = new Pin
            {
                Icon = descriptor ?? BitmapDescriptorFactory.DefaultMarker(Color.Gray),
            };

            // Arrow icons are anchored at their center so they sit centered on the coordinate.
            if (markerType == MarkerType.ARROW)
                pin.Anchor = new Point(0.5, 0.5);

            pin.Position = new Position(coord.Latitude, coord.Longitude);
            pin.Tag = markerType;

            if (!string.IsNullOrEmpty(title)) pin.Label = title;
            if (!string.IsNullOrEmpty(snippet)) pin.Address = snippet;

            if (bindableProperty != null)
            {
                if (obj != null)
                {
                    // The runtime type must equal ReturnType exactly, so an instance of a subclass
                    // is rejected. A null obj skips the check and is stored as is.
                    if (bindableProperty.ReturnType != obj.GetType())
                        throw new NPRuntimeException("마커에 담는 오브젝트가 바인딩 속성타입에 맞지 않습니다.");
                }

                pin.SetValue(bindableProperty, obj);
            }

            

            return pin;
        }
    }
}
