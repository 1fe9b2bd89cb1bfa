// Stand-in for DevExpress.XamarinForms.Popup.Initializer: App calls Init() before it loads XAML.
using Xamarin.Forms;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/xamarin/2014/forms", "DevExpress.XamarinForms.Popup")]

namespace DevExpress.XamarinForms.Popup
{
    public static class Initializer
    {
        /// <summary>
        /// Calling it loads this assembly, so XAML that maps the DevExpress namespace finds its
        /// types. The stand-in needs no other set-up.
        /// </summary>
        public static void Init()
        {
        }
    }
}
