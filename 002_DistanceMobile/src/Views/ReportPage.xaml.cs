using DevExpress.XamarinForms.Editors;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DistanceMobile.Views
{
    public partial class ReportPage
    {
        /// <summary>
        /// Loads the page XAML first; the named controls only exist after that, so the lookups must
        /// follow it.
        /// </summary>
        void InitializeComponent()
        {
            this.LoadFromXaml(typeof(ReportPage));

            PriceTextInput = this.FindByName<NumericEdit>($"{nameof(PriceTextInput)}");
            FuelSheet = this.FindByName<DistanceMobile.Controls.MenuSheetControl>($"{nameof(FuelSheet)}");
        }
    }
}
