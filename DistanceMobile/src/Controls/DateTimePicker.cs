/*
 * Shows a date and a time as two tappable labels over hidden date and time pickers, keeping all of
 * them in step with one bindable DateTime value. Tapping a label focuses the matching hidden
 * picker so its dialog opens, and confirming the date dialog moves focus on to the time picker.
 * The pickers bind to the Date and Time projections of DateTime, so a picker edit rewrites
 * DateTime. DateTime's change callback then reformats the labels and re-announces Date and Time.
 * DateTimeChanged is raised only for value changes that arrive while a picker holds focus.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using iOSSpecific = Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace DistanceMobile.Controls
{
    public class DateTimePicker : ContentView, INotifyPropertyChanged
    {

        /// <summary>
        /// Root layout and the sole content of the view; the labels and the invisible pickers are
        /// its children, added in that order.
        /// </summary>
        private CustomStackLayout stackLayout;
        private Label label1, label2;
        private CustomDatePicker datePickerView;
        private TimePicker timePickerView;
        /// <summary>
        /// Plain fields rather than bindable properties, so changing them does not refresh the
        /// labels until StringFormat or DateTime next changes.
        /// </summary>
        private bool isShowYears;
        private bool isbutt;

        public CustomStackLayout StackLayout
        {
            get => stackLayout; private set
            {

                stackLayout = value;
            }
        }
        public Label dateLabel { get => label1; private set => label1 = value; }
        public Label timeLabel { get => label2; private set => label2 = value; }
        public CustomDatePicker datePicker { get => datePickerView; private set { datePickerView = value; } }
        public TimePicker timePicker { get => timePickerView; private set { timePickerView = value; } }

        [Obsolete]
        public DateTimePicker()
        {

            stackLayout = new CustomStackLayout() { Padding = 0, Margin = 0, Spacing = 0, BackgroundColor = Color.White };
            label1 = new Label() { Padding = 0, Margin = 0, BackgroundColor = Color.Transparent, HorizontalOptions = LayoutOptions.Center, };
            label2 = new Label() { Padding = 0, Margin = 0, BackgroundColor = Color.Transparent, HorizontalOptions = LayoutOptions.Center };
            // The pickers stay invisible; they only supply the dialog, while the labels show the
            // value.
            datePickerView = new CustomDatePicker() { IsVisible = false};
            timePickerView = new TimePicker() { IsVisible = false};
            isShowYears = true;

            stackLayout.Children.Add(dateLabel);
            stackLayout.Children.Add(timeLabel);
            stackLayout.Children.Add(datePicker);
            stackLayout.Children.Add(timePicker);

            Content = StackLayout;
            // On iOS the pickers commit their value only when the user finishes, not on every
            // wheel movement.
            iOSSpecific.DatePicker.SetUpdateMode(datePicker.On<iOS>(), iOSSpecific.UpdateMode.WhenFinished);
            iOSSpecific.TimePicker.SetUpdateMode(timePicker.On<iOS>(), iOSSpecific.UpdateMode.WhenFinished);
            // The pickers bind to this control's Date and Time; both picker properties bind
            // two-way by default, so edits flow back through the setters below.
            datePicker.SetBinding<DateTimePicker>(DatePicker.DateProperty, picker => picker.Date);
            datePicker.BindingContext = this;
            timePicker.SetBinding<DateTimePicker>(TimePicker.TimeProperty, picker => picker.Time);
            timePicker.BindingContext = this;
            // In button style the layout's Clicked event opens the date picker; otherwise the
            // label taps below do it.
            StackLayout.Clicked += DateTimePicker_Clicked;
            {

                var tapGestureRecognizer = new TapGestureRecognizer();
                tapGestureRecognizer.Tapped += TapGestureRecognizer_Tapped;
                dateLabel.GestureRecognizers.Add(tapGestureRecognizer);
            }
            {
                var tapGestureRecognizer = new TapGestureRecognizer();
                tapGestureRecognizer.Tapped += TapGestureRecognizer_Tapped1;
                timeLabel.GestureRecognizers.Add(tapGestureRecognizer);
            }
            // Chains the dialogs: confirming the date opens the time picker.
            datePicker.OkClicked += DatePicker_OkClicked;

            // binding update
            datePicker.PropertyChanged += DatePicker_PropertyChanged;
            timePicker.PropertyChanged += TimePicker_PropertyChanged;
        }

        /// <summary>
        /// Applies to both labels; the getter reads only the date label.
        /// </summary>
        public double FontSize
        {
            get
            {
                return dateLabel.FontSize;
            }
            set
            {
                dateLabel.FontSize = value;
                timeLabel.FontSize = value;
            }
        }

        public Color TextColor
        {
            get
            {
                return dateLabel.TextColor;
            }
            set
            {
                dateLabel.TextColor = value;
                timeLabel.TextColor = value;
            }
        }

        /// <summary>
        /// Forwards to the inner layout, which fills the view.
        /// </summary>
        public Color BackgroundColor
        {
            get
            {
                return StackLayout.BackgroundColor;
            }
            set
            {
                StackLayout.BackgroundColor = value;
            }
        }

        public StackOrientation StackOrientation
        {
            get
            {
                return StackLayout.Orientation;
            }
            set
            {
                StackLayout.Orientation = value;
            }
        }

        public bool IsShowYears
        {
            get
            {
                return isShowYears;
            }
            set
            {
                isShowYears = value;
            }
        }

        public bool IsButtonStyle
        {
            get
            {
                return isbutt;
            }
            set
            {
                isbutt = value;
            }
        }
        public event EventHandler DateTimeChanged;

        /// <summary>
        /// The date label uses the part of this format before the hours; the time label always uses
        /// HH:mm.
        /// </summary>
        public static readonly BindableProperty StringFormatProperty = BindableProperty.Create("StringFormat", typeof(string), typeof(DateTimePicker), "yyyy-MM-dd HH:mm", BindingMode.OneWay, null, (e, o, n) => SetLabelsFormat(e, o, n));
        public string StringFormat
        {
            get => (string)GetValue(StringFormatProperty);
            set => SetValue(StringFormatProperty, value);
        }
        public static readonly BindableProperty IsReadOnlyProperty = BindableProperty.Create("IsReadOnly", typeof(bool), typeof(DateTimePicker), false, BindingMode.OneWay);
        public bool IsReadOnly
        {
            get => (bool)GetValue(IsReadOnlyProperty);
            set => SetValue(IsReadOnlyProperty, value);
        }
        /// <summary>
        /// The default is DateTime.Now taken once when the property is created, so every instance
        /// starts from that same moment.
        /// </summary>
        public static readonly BindableProperty DateTimeProperty = BindableProperty.Create("DateTime", typeof(DateTime), typeof(DateTimePicker), DateTime.Now, BindingMode.TwoWay, null, (e, o, n) => SetLabelsFormat(e, o, n));
        public DateTime DateTime
        {
            get => (DateTime)GetValue(DateTimeProperty);
            set
            {
                SetValue(DateTimeProperty, value);
                // Raised here as well as in the change callback; when the value is unchanged,
                // SetValue runs no callback, and this line still notifies.
                OnPropertyChanged(nameof(Date));
            }
        }
        /// <summary>
        /// Setter keeps the current date at midnight and adds the new time of day, e.g. value 09:15
        /// gives the same day at 09:15.
        /// </summary>
        public TimeSpan Time
        {
            get => DateTime.TimeOfDay;
            set => DateTime = new DateTime(DateTime.Date.Ticks).AddTicks(value.Ticks);
        }
        public DateTime Date
        {
            get => DateTime.Date;
            // Starts from the current time of day as ticks and adds the new date's ticks, e.g. a
            // time of 14:30 plus a date at midnight gives that date at 14:30.
            set => DateTime = new DateTime(DateTime.TimeOfDay.Ticks).AddTicks(value.Ticks);
        }
        private void SetLabelsFormat()
        {

            // Cuts off the character before the first 'H' and everything after it; with the
            // default "yyyy-MM-dd HH:mm", 'H' is at index 11, giving "yyyy-MM-dd".
            var format = StringFormat.Substring(0, StringFormat.IndexOf('H') - 1);
            if (!IsShowYears)
            {
                // Longest year token first so shorter ones are not removed out of a longer one;
                // "yyyy-MM-dd" becomes "-MM-dd", keeping the separator.
                format = format.Replace("yyyy", "");
                format = format.Replace("yyy", "");
                format = format.Replace("yy", "");
            }

            // The suffix is added only when the control is editable and not in button style.
            var endMask = !IsReadOnly && !IsButtonStyle ? "  \0" : "";
            dateLabel.Text = string.Format(new CultureInfo("eu-EU"), $"{{0:{format}{endMask}}}", DateTime);
            timeLabel.Text = string.Format(new CultureInfo("eu-EU"), $"{{0:HH:mm{endMask}}}", DateTime);


        }
        private void OnDateTimeChanged()
        {
            // Tells the pickers' bindings to re-read Date and Time after DateTime changed.
            OnPropertyChanged(nameof(Date));  // setting the propertychanged so the binding updates //
            OnPropertyChanged(nameof(Time));
        }

        /// <summary>
        /// Shared change callback for StringFormat and DateTime.
        /// </summary>
        private static void SetLabelsFormat(BindableObject bindable, object oldValue, object newValue)
        {
            var picker = bindable as DateTimePicker;
            picker.SetLabelsFormat();
            picker.OnDateTimeChanged();
        }
        private void DateTimePicker_Clicked(object sender, EventArgs e)
        {
            if (!IsReadOnly)
            {
                {

                    if (IsButtonStyle)
                        datePicker.Focus();
                }
            }
        }

        private void DatePicker_OkClicked(object sender, EventArgs e)
        {
            timePicker.Focus();
        }

        private void DatePicker_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The focus check means programmatic changes pushed by the binding to an unfocused
            // picker do not raise DateTimeChanged.
            if (datePicker.IsFocused && e.PropertyName == "Date")
            {
                var handler = DateTimeChanged;
                if (handler == null)
                    return;
                handler(this, new EventArgs());
            }

        }
        // binding update
        private void TimePicker_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (timePicker.IsFocused && e.PropertyName == "Time")
            {
                var handler = DateTimeChanged;
                if (handler == null)
                    return;
                handler(this, new EventArgs());
            }

        }
        /// <summary>
        /// Opens the date picker unless read-only or in button style, and always passes the tap on
        /// to the layout's InvokeClickedEvent.
        /// </summary>
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {               if (!IsReadOnly)
            {

                if (IsButtonStyle == false)
                    datePicker.Focus();
            }
            StackLayout.InvokeClickedEvent(sender, e);
        }

        /// <summary>
        /// Same as the date label tap, for the time label and time picker.
        /// </summary>
        private void TapGestureRecognizer_Tapped1(object sender, EventArgs e)
        {
            if (!IsReadOnly)
            {

                if (IsButtonStyle == false)
                    timePicker.Focus();
            }
            StackLayout.InvokeClickedEvent(sender, e);
        }
    }
}
