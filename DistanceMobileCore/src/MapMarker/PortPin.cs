using Xamarin.Forms;

namespace DistanceMobileCore.MapMarker
{
    /// <summary>Icon of a port on the map: a small navy dot with a white ring.</summary>
    public class PortPin : Frame
    {
        public PortPin()
        {
            WidthRequest = 12;
            HeightRequest = 12;
            CornerRadius = 6;
            Padding = 0;
            HasShadow = false;
            BorderColor = Color.White;
            BackgroundColor = Color.Navy;
        }
    }
}
