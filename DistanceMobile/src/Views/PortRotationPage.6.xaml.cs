using DevExpress.XamarinForms.Editors;
using DistanceMobile.ViewModels;
using DistanceMobileCore.Types;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DistanceMobile.Views
{
    public partial class PortRotationPage : ContentPage
    {
    }
}
