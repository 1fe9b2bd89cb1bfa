/*
 * Displays a bound value as text using a format string, recomputing the text whenever either the
 * value or the format changes.
 */
using System.ComponentModel;
using System.Globalization;
using Xamarin.Forms;

namespace DistanceMobile.Controls {
    public class FormatLabel : Label, INotifyPropertyChanged {
        public FormatLabel() {
        }

        public string StringFormat {
            get => (string)GetValue(StringFormatProperty);
            set => SetValue(StringFormatProperty, value);
        }

        public object Value {
            get => GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public static readonly BindableProperty StringFormatProperty = BindableProperty.Create(
            nameof(StringFormat), typeof(string), typeof(FormatLabel), "{0}", BindingMode.OneWay,
            propertyChanged: UpdateValue);

        public static readonly BindableProperty ValueProperty = BindableProperty.Create(
            nameof(Value), typeof(object), typeof(FormatLabel), null, BindingMode.OneWay,
            propertyChanged: UpdateValue);

        private static void UpdateValue(BindableObject e, object oldValue, object newValue)
        {
            if (e is FormatLabel fl) {
                // Doubles use StringFormat directly as a numeric format with the current culture,
                // e.g. "0.00" turns 3.14159 into "3.14".
                if (fl.Value is double d) {
                    double dVal = d;
                    fl.Text = dVal.ToString(fl.StringFormat);
                } else if (fl.Value != null) {
                    var format = "{0:" + fl.StringFormat + "}";
                    fl.Text = string.Format(new CultureInfo("eu-EU"), format, fl.Value);
                }
            }
        }
    }
}
