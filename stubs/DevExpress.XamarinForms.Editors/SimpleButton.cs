// Stand-in for DevExpress.XamarinForms.Editors.SimpleButton: a button with an icon.
using Xamarin.Forms;

namespace DevExpress.XamarinForms.Editors
{
    /// <summary>
    /// A Xamarin.Forms Button, so Text, TextColor, Padding, Clicked and a tap (when enabled) are
    /// the Button's own. Icon is shown as the button's image and BorderThickness as its border
    /// width; IconColor and DisabledBackgroundColor only tint what a screen would draw, so they
    /// are kept.
    /// </summary>
    public class SimpleButton : Button
    {
        public static readonly BindableProperty IconProperty = BindableProperty.Create(
            nameof(Icon), typeof(ImageSource), typeof(SimpleButton), null,
            propertyChanged: (bindable, oldValue, newValue) => ((SimpleButton)bindable).ImageSource = (ImageSource)newValue);

        public static readonly BindableProperty IconColorProperty = BindableProperty.Create(
            nameof(IconColor), typeof(Color), typeof(SimpleButton), Color.Default);

        public static readonly BindableProperty BorderThicknessProperty = BindableProperty.Create(
            nameof(BorderThickness), typeof(double), typeof(SimpleButton), -1d,
            propertyChanged: (bindable, oldValue, newValue) => ((SimpleButton)bindable).BorderWidth = (double)newValue);

        public static readonly BindableProperty DisabledBackgroundColorProperty = BindableProperty.Create(
            nameof(DisabledBackgroundColor), typeof(Color), typeof(SimpleButton), Color.Default);

        public ImageSource Icon
        {
            get => (ImageSource)GetValue(IconProperty);
            set => SetValue(IconProperty, value);
        }

        public Color IconColor
        {
            get => (Color)GetValue(IconColorProperty);
            set => SetValue(IconColorProperty, value);
        }

        public double BorderThickness
        {
            get => (double)GetValue(BorderThicknessProperty);
            set => SetValue(BorderThicknessProperty, value);
        }

        public Color DisabledBackgroundColor
        {
            get => (Color)GetValue(DisabledBackgroundColorProperty);
            set => SetValue(DisabledBackgroundColorProperty, value);
        }
    }
}
