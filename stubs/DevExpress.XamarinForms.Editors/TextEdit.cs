// Stand-in for DevExpress.XamarinForms.Editors.TextEdit: a one-line text editor with a start icon and a clear icon.
using System;
using System.ComponentModel;
using Xamarin.Forms;

namespace DevExpress.XamarinForms.Editors
{
    /// <summary>
    /// The row holds the start icon, the Entry and a clear button that shows while there is
    /// text. Text is never null, so handlers can read Text.Length.
    /// </summary>
    public class TextEdit : TextEditBase
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(
            nameof(Text), typeof(string), typeof(TextEdit), string.Empty, BindingMode.TwoWay,
            coerceValue: (bindable, value) => value ?? string.Empty,
            propertyChanged: (bindable, oldValue, newValue) => ((TextEdit)bindable).OnTextChanged((string)newValue));

        public static readonly BindableProperty StartIconProperty = BindableProperty.Create(
            nameof(StartIcon), typeof(ImageSource), typeof(TextEdit), null,
            propertyChanged: (bindable, oldValue, newValue) => ((TextEdit)bindable).ShowStartIcon((ImageSource)newValue));

        readonly Image startIcon;
        readonly Button clearIcon;

        public TextEdit()
        {
            startIcon = new Image { IsVisible = false, VerticalOptions = LayoutOptions.Center };
            Row.Children.Insert(0, startIcon);

            clearIcon = new Button { Text = "\u2715", StyleId = "ClearIcon", IsVisible = false, BackgroundColor = Color.Transparent };
            clearIcon.Clicked += (sender, e) => ClickClearIcon();
            Row.Children.Add(clearIcon);
        }

        public event EventHandler TextChanged;

        public event HandledEventHandler ClearIconClicked;

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public ImageSource StartIcon
        {
            get => (ImageSource)GetValue(StartIconProperty);
            set => SetValue(StartIconProperty, value);
        }

        public int CursorPosition
        {
            get => InnerEntry.CursorPosition;
            set => InnerEntry.CursorPosition = value;
        }

        public void SelectAll()
        {
            InnerEntry.CursorPosition = 0;
            InnerEntry.SelectionLength = Text.Length;
        }

        /// <summary>
        /// Device entry point: a finger taps the clear icon. Handlers run first; unless one sets
        /// Handled, the text is cleared.
        /// </summary>
        public void ClickClearIcon()
        {
            var args = new HandledEventArgs();
            ClearIconClicked?.Invoke(this, args);
            if (!args.Handled)
                Text = string.Empty;
        }

        protected override void OnEntryTextChanged(string text)
        {
            Text = text;
        }

        void OnTextChanged(string text)
        {
            if (InnerEntry.Text != text)
                ShowText(text);
            clearIcon.IsVisible = text.Length > 0;
            TextChanged?.Invoke(this, EventArgs.Empty);
        }

        void ShowStartIcon(ImageSource source)
        {
            startIcon.Source = source;
            startIcon.IsVisible = source != null;
        }
    }
}
