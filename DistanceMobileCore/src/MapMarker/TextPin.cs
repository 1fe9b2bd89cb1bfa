using Xamarin.Forms;

namespace DistanceMobileCore.MapMarker
{
    /// <summary>A name label drawn on the map beside a port icon.</summary>
    public class TextPin : Label
    {
        public TextPin(string text)
        {
            Text = text;
            TextColor = Color.Black;
            BackgroundColor = Color.Transparent;
        }
    }
}
