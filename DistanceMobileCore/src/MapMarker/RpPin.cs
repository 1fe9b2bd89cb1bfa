using Xamarin.Forms;

namespace DistanceMobileCore.MapMarker
{
    /// <summary>Icon of a routing point the route passes: a small orange dot with a white ring.</summary>
    public class RpPin : Frame
    {
        public RpPin()
        {
            WidthRequest = 10;
            HeightRequest = 10;
            CornerRadius = 5;
            Padding = 0;
            HasShadow = false;
            BorderColor = Color.White;
            BackgroundColor = Color.Orange;
        }
    }
}
