using DevExpress.XamarinForms.Editors;
using DevExpress.XamarinForms.Grid;
using DistanceMobile.ViewModels;
using DistanceMobileCore.Types;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DistanceMobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PortRotationPage : ContentPage
    {
    }
}
