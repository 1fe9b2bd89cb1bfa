using System;
using System.Globalization;
using Xamarin.Forms;

namespace DistanceMobile.Converters
{
    /// <summary>
    /// Shows a port's name for a port row: the text trimmed, with runs of spaces made single.
    /// </summary>
    public class PortStringFormatConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return string.Empty;
            var parts = value.ToString().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            return string.Join(" ", parts);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
