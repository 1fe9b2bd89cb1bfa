/*
 * Builds the page's header view: a horizontal row holding an icon button and a label bound to the
 * `Text` property of the inherited binding context, with a thin gray separator below it. Tapping
 * the row calls `OnCloseClicked`.
 */
using DevExpress.XamarinForms.Editors;
using DistanceMobile.Controls;
using DistanceMobile.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace DistanceMobile.Views
{
    public partial class SelectPortPage : DevExpress.XamarinForms.Navigation.TabPage
    {
        View CreateHeaderLayout()
        {
            // The button starts disabled, so its white `DisabledBackgroundColor` shows instead of
            // the transparent background.
            var backButton = new SimpleButton
            {
                BackgroundColor = Color.Transparent,
                IsEnabled = false,
                DisabledBackgroundColor = Color.White,
                WidthRequest = 40,
                Padding = 10,
                IconColor = Color.Gray,
                BorderThickness = 0,
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.Start
            };

            var label = new Label { VerticalOptions = LayoutOptions.Center, FontSize = 20, TextColor = Color.Black };
            // The path `Text` resolves against whatever `BindingContext` the header inherits once
            // it is placed on the page.
            label.SetBinding(Label.TextProperty, new Binding("Text"));
            var backLayout = new CustomStackLayout() { Orientation = StackOrientation.Horizontal };
            // The handler is on the row, so a click anywhere in the row raises it, not just a
            // click on the button.
            backLayout.Clicked += OnCloseClicked;
            // The icon name is converted into an `ImageSource`; the `as` cast gives null if the
            // converter returns another type.
            backButton.Icon = new ImageSourceConverter().ConvertFromInvariantString("XRight") as ImageSource;
            backLayout.Children.Add(backButton);
            backLayout.Children.Add(label);

            var separatorBoxView = new BoxView() { BackgroundColor = new Color(0.9215686321258545, 0.9215686321258545, 0.9215686321258545, 1.0), HeightRequest = 2.0 };
            var stackLayout = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // The stack gets its own name scope, so names registered inside it stay apart from the
            // page's names.
            NameScope.SetNameScope(stackLayout, new NameScope());
            stackLayout.Children.Add(backLayout);
            stackLayout.Children.Add(separatorBoxView);
            return stackLayout;
        }
    }
}
