/*
 * Compares a bound value with a fixed target and returns a bool for a binding; only the one-way
 * direction is supported.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DistanceMobile.Converters
{
    /// <summary>
    /// True when the value equals ComparisonTarget; Revert turns the answer around.
    /// </summary>
    public class IsEqualConverter : IValueConverter
    {
        public object ComparisonTarget { get; set; }

        public bool Revert { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Uses static object.Equals, so two nulls count as equal. Example: value 3, target 3,
            // Revert true gives true != true, which is false.
            return Equals(value, ComparisonTarget) != Revert;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
