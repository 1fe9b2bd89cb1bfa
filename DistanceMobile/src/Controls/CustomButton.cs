using Xamarin.Forms;

namespace DistanceMobile.Controls
{
    /// <summary>
    /// The app's button. It is a plain Button so pages and XAML can style it in one place.
    /// </summary>
    public class CustomButton : Button
    {
    }
}
