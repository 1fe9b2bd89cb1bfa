// Stand-in for DevExpress.XamarinForms.Editors.CheckEdit: a check box with a label.
using Xamarin.Forms;

namespace DevExpress.XamarinForms.Editors
{
    /// <summary>
    /// A CheckBox and a Label in a row (the view's Content). IsChecked is three-state; null shows
    /// as unchecked.
    /// </summary>
    public class CheckEdit : ContentView
    {
        public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(
            nameof(IsChecked), typeof(bool?), typeof(CheckEdit), false, BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => ((CheckEdit)bindable).checkBox.IsChecked = (bool?)newValue == true);

        public static readonly BindableProperty LabelProperty = BindableProperty.Create(
            nameof(Label), typeof(string), typeof(CheckEdit), null,
            propertyChanged: (bindable, oldValue, newValue) => ((CheckEdit)bindable).label.Text = (string)newValue);

        /// <summary>A negative size leaves the label's own text size.</summary>
        public static readonly BindableProperty LabelFontSizeProperty = BindableProperty.Create(
            nameof(LabelFontSize), typeof(double), typeof(CheckEdit), -1d,
            propertyChanged: (bindable, oldValue, newValue) =>
            {
                if ((double)newValue >= 0)
                    ((CheckEdit)bindable).label.FontSize = (double)newValue;
            });

        readonly CheckBox checkBox;
        readonly Label label;

        public CheckEdit()
        {
            checkBox = new CheckBox();
            checkBox.CheckedChanged += (sender, e) =>
            {
                if ((IsChecked == true) != e.Value)
                    IsChecked = e.Value;
            };
            label = new Label { VerticalOptions = LayoutOptions.Center };
            var row = new StackLayout { Orientation = StackOrientation.Horizontal };
            row.Children.Add(checkBox);
            row.Children.Add(label);
            Content = row;
        }

        public bool? IsChecked
        {
            get => (bool?)GetValue(IsCheckedProperty);
            set => SetValue(IsCheckedProperty, value);
        }

        public string Label
        {
            get => (string)GetValue(LabelProperty);
            set => SetValue(LabelProperty, value);
        }

        [TypeConverter(typeof(FontSizeConverter))]
        public double LabelFontSize
        {
            get => (double)GetValue(LabelFontSizeProperty);
            set => SetValue(LabelFontSizeProperty, value);
        }

        /// <summary>
        /// Device entry point: a finger taps the check box; it turns checked unless it was
        /// checked.
        /// </summary>
        public void Toggle()
        {
            if (IsEnabled)
                IsChecked = IsChecked != true;
        }
    }
}
