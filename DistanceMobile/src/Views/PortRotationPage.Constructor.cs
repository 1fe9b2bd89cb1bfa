/*
 * Builds the page by loading its XAML layout and making a new PortRotationViewModel both its
 * binding source and a field the code-behind can use.
 */
using DistanceMobile.ViewModels;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace DistanceMobile.Views
{
    public partial class PortRotationPage : ContentPage
    {
        #region event handlers

        #region life cycle event handlers

        public PortRotationPage()
        {
            // Creates the controls declared in the page's XAML, which then inherit the binding
            // context assigned on the next line.
            InitializeComponent();
            // The same view model instance goes into _viewModel and BindingContext, so code-behind
            // and XAML bindings share one state object.
            BindingContext = _viewModel = new PortRotationViewModel();
        }

        #endregion

        #region button event handlers

        #endregion

        #region selection event handlers

        #endregion

        #region state change event handlers

        #endregion

        #endregion

        #region private processes

        #region display control processes

        #endregion

        #region support function processes

        #endregion

        #region data processing processes

        #endregion

        #endregion
    }
}
