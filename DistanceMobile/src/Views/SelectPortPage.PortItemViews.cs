/*
 * Builds the views for two kinds of port entries in the port selection page, one for ports and one
 * for other ports. Each method returns a new vertical stack: a horizontal row holding an icon and
 * a bound label, followed by a thin divider line. Both rows send taps to the same
 * OnPortItemClicked handler. The label text comes from the view's inherited binding context, so
 * the item each view is attached to decides what it shows.
 */
using DevExpress.XamarinForms.Editors;
using DevExpress.XamarinForms.Navigation;
using DistanceMobile.Controls;
using DistanceMobile.Converters;
using DistanceMobile.ViewModels;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;

namespace DistanceMobile.Views
{
    public partial class SelectPortPage : TabPage
    {
        /// <summary>
        /// Creates a new view tree on every call, so each port entry gets its own row and handler
        /// subscription. The label binds to PortPath on whatever binding context the returned view
        /// inherits.
        /// </summary>
        private View CreatePortItemView()
        {
            var container = new StackLayout();
            container.HorizontalOptions = LayoutOptions.FillAndExpand;

            var row = new CustomStackLayout();
            row.Orientation = StackOrientation.Horizontal;
            // Taps are handled on the whole row, not on the icon button.
            row.Clicked += OnPortItemClicked;

            var iconButton = new SimpleButton();
            iconButton.SetValue(SimpleButton.IconProperty, new ImageSourceConverter().ConvertFromInvariantString("port_icon"));
            iconButton.SetValue(SimpleButton.IconColorProperty, Color.Gray);
            iconButton.SetValue(SimpleButton.BorderThicknessProperty, 0d);
            iconButton.SetValue(SimpleButton.TextColorProperty, Color.Black);
            iconButton.HorizontalOptions = LayoutOptions.Start;
            iconButton.BackgroundColor = Color.Transparent;
            // The button is always disabled, so it only shows the icon. Because of that,
            // DisabledBackgroundColorProperty, not BackgroundColor, sets the background that is
            // actually drawn.
            iconButton.IsEnabled = false;
            iconButton.SetValue(SimpleButton.DisabledBackgroundColorProperty, Color.White);
            iconButton.SetValue(SimpleButton.PaddingProperty, new Thickness(10d));
            iconButton.WidthRequest = 40d;
            row.Children.Add(iconButton);

            var nameLabel = new Label();
            // The binding has no explicit Source, so it reads PortPath from the inherited
            // BindingContext. PortStringFormatConverter formats that value before it is displayed.
            nameLabel.SetBinding(Label.TextProperty, new Binding("PortPath", converter: new PortStringFormatConverter()));
            nameLabel.TextColor = Color.Black;
            nameLabel.VerticalOptions = LayoutOptions.Center;
            nameLabel.FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("PortFontSize");
            row.Children.Add(nameLabel);

            container.Children.Add(row);

            // A light grey line two units tall under the row separates one entry from the next.
            var divider = new BoxView();
            divider.BackgroundColor = Color.FromRgb(235, 235, 235);
            divider.HeightRequest = 2d;
            container.Children.Add(divider);

            return container;
        }

        /// <summary>
        /// Same layout as CreatePortItemView except for the icon name, the bound property and the
        /// font size string, so any change to the shared layout has to be made in both methods.
        /// </summary>
        private View CreateOtherPortItemView()
        {
            var container = new StackLayout();
            container.HorizontalOptions = LayoutOptions.FillAndExpand;

            var row = new CustomStackLayout();
            row.Orientation = StackOrientation.Horizontal;
            row.Clicked += OnPortItemClicked;

            var iconButton = new SimpleButton();
            iconButton.SetValue(SimpleButton.IconProperty, new ImageSourceConverter().ConvertFromInvariantString("other_port_icon"));
            iconButton.SetValue(SimpleButton.IconColorProperty, Color.Gray);
            iconButton.SetValue(SimpleButton.BorderThicknessProperty, 0d);
            iconButton.SetValue(SimpleButton.TextColorProperty, Color.Black);
            iconButton.HorizontalOptions = LayoutOptions.Start;
            iconButton.BackgroundColor = Color.Transparent;
            iconButton.IsEnabled = false;
            iconButton.SetValue(SimpleButton.DisabledBackgroundColorProperty, Color.White);
            iconButton.SetValue(SimpleButton.PaddingProperty, new Thickness(10d));
            iconButton.WidthRequest = 40d;
            row.Children.Add(iconButton);

            var nameLabel = new Label();
            // Binds to OtherPortPath instead of PortPath and uses the same formatting converter.
            nameLabel.SetBinding(Label.TextProperty, new Binding("OtherPortPath", converter: new PortStringFormatConverter()));
            nameLabel.TextColor = Color.Black;
            nameLabel.VerticalOptions = LayoutOptions.Center;
            nameLabel.FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("OtherPortFontSize");
            row.Children.Add(nameLabel);

            container.Children.Add(row);

            var divider = new BoxView();
            divider.BackgroundColor = Color.FromRgb(235, 235, 235);
            divider.HeightRequest = 2d;
            container.Children.Add(divider);

            return container;
        }
    }
}
