using System;
using System.Threading.Tasks;
using DevExpress.XamarinForms.CollectionView;
using DevExpress.XamarinForms.Editors;
using DistanceMobile.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.Xaml;

namespace DistanceMobile.Views {
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class ReportPage : ContentPage {
        /// <summary>
        /// Returns only after the view model's sheet close has completed, so callers can await it
        /// before continuing.
        /// </summary>
        public async Task Method () {
            // Throws if ViewModel is null; any exception from CloseSheet surfaces to whoever
            // awaits this method.
            await ViewModel.CloseSheet ();
        }
    }
}
