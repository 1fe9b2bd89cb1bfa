using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DistanceMobile.Controls;
using DistanceMobile.Converters;
using DistanceMobile.ViewModels;
using DistanceMobile.Services;

namespace DistanceMobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingPage : ContentPage
    {
        private sealed partial class de
        {
            internal object aoo()
            {
                var item = new CustomStackLayout();
                item.Clicked += aon.amw;
                item.BackgroundColor = Color.White;

                var grid = new Grid();
                grid.Padding = new Thickness(5, 8);
                // Column widths and binding paths come from gw.boy lookups; the toggle goes in
                // column 1 and the texts in column 0, so the second width belongs to the switch.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString(gw.boy(1614)) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString(gw.boy(3235)) });

                var toggle = new Switch();
                Grid.SetColumn(toggle, 1);
                toggle.SetBinding(VisualElement.IsVisibleProperty, gw.boy(1558));
                toggle.SetBinding(Switch.IsToggledProperty, gw.boy(3841));
                // The handler is the page's OnSwitchToggled, so every row's switch writes the same
                // notification setting.
                toggle.Toggled += aon.OnSwitchToggled;
                // Android fills the row height and iOS pushes the switch to the end.
                toggle.VerticalOptions = new OnPlatform<LayoutOptions>
                {
                    Android = LayoutOptions.FillAndExpand,
                    iOS = LayoutOptions.EndAndExpand
                };
                grid.Children.Add(toggle);

                var texts = new StackLayout
                {
                    Padding = new Thickness(18, 1, 18, 1),
                    Orientation = StackOrientation.Vertical
                };
                Grid.SetColumn(texts, 0);

                var title = new Label
                {
                    Margin = new Thickness(0, 2),
                    TextColor = Color.FromHex("#55575C")
                };
                title.SetBinding(Label.TextProperty, gw.boy(1564));
                texts.Children.Add(title);

                var description = new Label
                {
                    TextColor = Color.FromHex("#959AA0")
                };
                description.SetBinding(Label.TextProperty, gw.boy(1996));
                // The description row is hidden when its bound text converts to false, so entries
                // without a description take no vertical space.
                description.SetBinding(VisualElement.IsVisibleProperty, new Binding(gw.boy(1996), converter: new StringToBoolConverter()));
                texts.Children.Add(description);

                grid.Children.Add(texts);
                item.Children.Add(grid);
                return item;
            }
        }

        public SettingPage()
        {
            InitializeComponent();
            // Runs after InitializeComponent so the saved language is applied once the page's
            // elements exist.
            Services.changeLanguageService.ChangeLanguageService(Settings.CurrentLanguage);
        }


        void OnSwitchToggled(Object sender, ToggledEventArgs e)
        {
            // This cast assumes the page's BindingContext is a SettingViewModel; any other context
            // throws here.
            var viewModel = (SettingViewModel)this.BindingContext;
            // Switch on moves the alignment to End and enables notifications; off moves it to
            // Start and disables them. The two stay paired.
            if (e.Value)
            {
                viewModel.switchAlignment = Alignment.End;
                Settings.IsNotificationEnabled = true;
            }
            else
            {
                viewModel.switchAlignment = Alignment.Start;
                Settings.IsNotificationEnabled = false;
            }

        }
        void btnDemoClicked(object sender, EventArgs e)
        {
            // The push is not awaited, so the handler returns before the modal is shown.
            Navigation.PushModalAsync(new ModalDemoPage(false));
        }

        void btnAboutUsClicked(object sender, System.EventArgs e)
        {
            Navigation.PushModalAsync(new AboutUsPage());
        }

        void btnShareAppClicked(object sender, System.EventArgs e)
        {
            // The share request is not awaited; it sends both a link and the download-link text.
            Xamarin.Essentials.Share.RequestAsync(new Xamarin.Essentials.ShareTextRequest
            {
                Uri = "https://drarorio.com",
                Text = Strings.AndroidDownlodLink
            });
        }



    }
}
