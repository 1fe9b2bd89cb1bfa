// Stand-in for DevExpress.XamarinForms.Editors.NumericEdit: a decimal editor kept within its MinValue and MaxValue.
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DevExpress.XamarinForms.Editors
{
    /// <summary>
    /// Value is clamped to [MinValue, MaxValue] whenever it or a limit changes. A null Value is
    /// refused (the old value stays) when AllowNullValue is false. Text typed into the Entry is
    /// read in the current culture, rounded to MaxDecimalDigitCount digits and set as Value;
    /// Value is shown in the Entry through DisplayFormat.
    /// </summary>
    public class NumericEdit : TextEditBase
    {
        public static readonly BindableProperty ValueProperty = BindableProperty.Create(
            nameof(Value), typeof(decimal?), typeof(NumericEdit), null, BindingMode.TwoWay,
            coerceValue: (bindable, value) => ((NumericEdit)bindable).Clamp((decimal?)value),
            propertyChanged: (bindable, oldValue, newValue) => ((NumericEdit)bindable).OnValueChanged());

        public static readonly BindableProperty MinValueProperty = BindableProperty.Create(
            nameof(MinValue), typeof(decimal?), typeof(NumericEdit), null,
            propertyChanged: (bindable, oldValue, newValue) => bindable.CoerceValue(ValueProperty));

        public static readonly BindableProperty MaxValueProperty = BindableProperty.Create(
            nameof(MaxValue), typeof(decimal?), typeof(NumericEdit), null,
            propertyChanged: (bindable, oldValue, newValue) => bindable.CoerceValue(ValueProperty));

        public static readonly BindableProperty DisplayFormatProperty = BindableProperty.Create(
            nameof(DisplayFormat), typeof(string), typeof(NumericEdit), null,
            propertyChanged: (bindable, oldValue, newValue) => ((NumericEdit)bindable).ShowValue());

        public static readonly BindableProperty SelectValueOnFocusProperty = BindableProperty.Create(
            nameof(SelectValueOnFocus), typeof(bool), typeof(NumericEdit), false);

        /// <summary>Looping applies to spin buttons, which the stand-in does not draw; it is kept.</summary>
        public static readonly BindableProperty AllowLoopingProperty = BindableProperty.Create(
            nameof(AllowLooping), typeof(bool), typeof(NumericEdit), false);

        /// <summary>A negative count leaves typed digits as they are.</summary>
        public static readonly BindableProperty MaxDecimalDigitCountProperty = BindableProperty.Create(
            nameof(MaxDecimalDigitCount), typeof(int), typeof(NumericEdit), -1);

        bool allowNullValue = true;

        public NumericEdit()
        {
            InnerEntry.Keyboard = Keyboard.Numeric;
        }

        public event EventHandler ValueChanged;

        public decimal? Value
        {
            get => (decimal?)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        [TypeConverter(typeof(NullableDecimalTypeConverter))]
        public decimal? MinValue
        {
            get => (decimal?)GetValue(MinValueProperty);
            set => SetValue(MinValueProperty, value);
        }

        [TypeConverter(typeof(NullableDecimalTypeConverter))]
        public decimal? MaxValue
        {
            get => (decimal?)GetValue(MaxValueProperty);
            set => SetValue(MaxValueProperty, value);
        }

        public string DisplayFormat
        {
            get => (string)GetValue(DisplayFormatProperty);
            set => SetValue(DisplayFormatProperty, value);
        }

        public bool SelectValueOnFocus
        {
            get => (bool)GetValue(SelectValueOnFocusProperty);
            set => SetValue(SelectValueOnFocusProperty, value);
        }

        public bool AllowLooping
        {
            get => (bool)GetValue(AllowLoopingProperty);
            set => SetValue(AllowLoopingProperty, value);
        }

        public int MaxDecimalDigitCount
        {
            get => (int)GetValue(MaxDecimalDigitCountProperty);
            set => SetValue(MaxDecimalDigitCountProperty, value);
        }

        public bool AllowNullValue
        {
            get => allowNullValue;
            set
            {
                allowNullValue = value;
                CoerceValue(ValueProperty);
            }
        }

        protected override void OnEntryTextChanged(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                Value = null;
            }
            else if (decimal.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture, out decimal typed)
                || decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out typed))
            {
                if (MaxDecimalDigitCount >= 0)
                    typed = Math.Round(typed, MaxDecimalDigitCount, MidpointRounding.AwayFromZero);
                Value = typed;
                // A clamped or rounded value replaces what was typed.
                if (Value != typed || text.Trim() != Format(typed))
                    ShowValue();
            }
            else
            {
                // Text that is not a number is put back to the current value.
                ShowValue();
            }
        }

        protected override void OnGotFocus()
        {
            if (SelectValueOnFocus)
            {
                InnerEntry.CursorPosition = 0;
                InnerEntry.SelectionLength = InnerEntry.Text?.Length ?? 0;
            }
        }

        object Clamp(decimal? value)
        {
            if (value == null)
                return AllowNullValue ? null : Value;
            if (MinValue is decimal min && value < min)
                value = min;
            if (MaxValue is decimal max && value > max)
                value = max;
            return value;
        }

        void OnValueChanged()
        {
            ShowValue();
            ValueChanged?.Invoke(this, EventArgs.Empty);
        }

        void ShowValue()
        {
            var text = Format(Value);
            if (InnerEntry.Text != text)
                ShowText(text);
        }

        string Format(decimal? value)
        {
            if (value == null)
                return string.Empty;
            var format = DisplayFormat;
            if (string.IsNullOrEmpty(format))
                return value.Value.ToString(CultureInfo.CurrentCulture);
            return format.Contains("{")
                ? string.Format(CultureInfo.CurrentCulture, format, value.Value)
                : value.Value.ToString(format, CultureInfo.CurrentCulture);
        }
    }

    /// <summary>
    /// Reads MinValue="1" and MaxValue="250" from XAML; an empty string is null.
    /// </summary>
    public class NullableDecimalTypeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
                return null;
            return decimal.Parse(value, NumberStyles.Number, CultureInfo.InvariantCulture);
        }
    }
}
