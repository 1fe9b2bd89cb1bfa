using System;
using System.Globalization;
using Xamarin.Forms;

namespace DistanceMobile.Converters
{
    /// <summary>
    /// Shows a number with group separators and DecimalPlace decimals (2 unless set), for example
    /// 12345.678 as "12,345.68". Text typed back is parsed to the target number type.
    /// </summary>
    public class NumberFormatConverter : IValueConverter
    {
        public int DecimalPlace { get; set; } = 2;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return string.Empty;
            if (value is IFormattable number && !(value is DateTime) && !(value is Enum))
                return number.ToString("N" + DecimalPlace, culture);
            return value.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var text = value as string;
            if (!double.TryParse(text, NumberStyles.Number, culture, out var number))
                number = 0;
            var target = Nullable.GetUnderlyingType(targetType) ?? targetType;
            if (target == typeof(string) || target == typeof(object))
                return number;
            return System.Convert.ChangeType(number, target, culture);
        }
    }
}
