// Stand-in for DevExpress.XamarinForms.Editors.TextEditBase: an editor typed into through an inner Entry.
using Xamarin.Forms;

namespace DevExpress.XamarinForms.Editors
{
    /// <summary>
    /// Holds an Entry in a horizontal row (the view's Content). Text typed into the Entry goes
    /// to OnEntryTextChanged; ShowText writes the editor's value back without feeding it in
    /// again.
    /// </summary>
    public abstract class TextEditBase : EditBase
    {
        public static readonly BindableProperty PlaceholderTextProperty = BindableProperty.Create(
            nameof(PlaceholderText), typeof(string), typeof(TextEditBase), null,
            propertyChanged: (bindable, oldValue, newValue) => ((TextEditBase)bindable).InnerEntry.Placeholder = (string)newValue);

        bool showingText;

        protected TextEditBase()
        {
            InnerEntry = new Entry { HorizontalOptions = LayoutOptions.FillAndExpand };
            InnerEntry.TextChanged += (sender, e) =>
            {
                if (!showingText)
                    OnEntryTextChanged(e.NewTextValue);
            };
            InnerEntry.Completed += (sender, e) => SendCompleted();
            InnerEntry.Focused += (sender, e) => SetFocused(true);
            InnerEntry.Unfocused += (sender, e) => SetFocused(false);

            Row = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0 };
            Row.Children.Add(InnerEntry);
            Content = Row;
        }

        public string PlaceholderText
        {
            get => (string)GetValue(PlaceholderTextProperty);
            set => SetValue(PlaceholderTextProperty, value);
        }

        /// <summary>The Entry that takes the typing.</summary>
        public Entry InnerEntry { get; }

        protected StackLayout Row { get; }

        /// <summary>
        /// Device entry point: the user types <paramref name="text"/> in place of the editor's
        /// text.
        /// </summary>
        public void EnterText(string text)
        {
            InnerEntry.Text = text;
        }

        protected abstract void OnEntryTextChanged(string text);

        protected void ShowText(string text)
        {
            showingText = true;
            try
            {
                InnerEntry.Text = text;
            }
            finally
            {
                showingText = false;
            }
        }

        protected override void OnTextFontSizeChanged(double size)
        {
            if (size >= 0)
                InnerEntry.FontSize = size;
        }

        protected override void OnReturnTypeChanged(ReturnType returnType)
        {
            InnerEntry.ReturnType = returnType;
        }
    }
}
