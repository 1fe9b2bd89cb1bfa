using System;
using DevExpress.XamarinForms.CollectionView;
using DistanceMobile.Controls;
using DistanceMobile.Converters;
using DistanceMobile.Models;
using DistanceMobile.ViewModels;
using Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DistanceMobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PortRotationPage : ContentPage
    {
        public PortRotationPage ()
        {
            InitializeComponent ();
        }

        /// <summary>
        /// Builds the template for one port call: two columns and five rows, with the title and
        /// summary in row 0, total duration in row 1, duration details in row 2, the editable date
        /// in row 3 and the action button in row 4.
        /// </summary>
        private View CreatePortRotationItemView()
        {
            string headerFontSize = "";
            string headerFontAttributes = "";
            string headerFontFamily = ForPlatform("", "");
            string detailFontSize = "";
            // One accent colour is shared by the date picker text and the button text, so the two
            // stay matched.
            Color accentColor = Color.FromRgb(39, 121, 245);

            var grid = new Grid { Padding = new Thickness(10) };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = ParseGridLength("") });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = ParseGridLength("") });
            grid.RowDefinitions.Add(new RowDefinition { Height = ParseGridLength("") });
            grid.RowDefinitions.Add(new RowDefinition { Height = ParseGridLength("") });
            grid.RowDefinitions.Add(new RowDefinition { Height = ParseGridLength("") });
            grid.RowDefinitions.Add(new RowDefinition { Height = ParseGridLength("") });
            grid.RowDefinitions.Add(new RowDefinition { Height = ParseGridLength("") });

            // Row 0: title and summary values
            var titleLabel = StyleHeaderLabel(new Label { Text = "" }, headerFontSize, headerFontFamily, headerFontAttributes);
            grid.Children.Add(titleLabel);

            var summaryLayout = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 3 };
            // With no row set, the layout stays in row 0 beside the title.
            Grid.SetColumn(summaryLayout, 1);

            var firstValueLabel = StyleHeaderLabel(new Label(), headerFontSize, headerFontFamily, headerFontAttributes);
            // Zero decimal places, so the summary values show as whole numbers.
            firstValueLabel.SetBinding(Label.TextProperty, CollectionViewBinding("", new NumberFormatConverter { DecimalPlace = 0 }));
            summaryLayout.Children.Add(firstValueLabel);

            var separatorLabel = StyleHeaderLabel(new Label { Text = "" }, headerFontSize, headerFontFamily, headerFontAttributes);
            summaryLayout.Children.Add(separatorLabel);

            var secondValueLabel = StyleHeaderLabel(new Label(), headerFontSize, headerFontFamily, headerFontAttributes);
            secondValueLabel.SetBinding(Label.TextProperty, CollectionViewBinding("", new NumberFormatConverter { DecimalPlace = 0 }));
            summaryLayout.Children.Add(secondValueLabel);

            var suffixLabel = StyleHeaderLabel(new Label { Text = "" }, headerFontSize, headerFontFamily, headerFontAttributes);
            summaryLayout.Children.Add(suffixLabel);

            grid.Children.Add(summaryLayout);

            // Row 1: total duration
            var durationTitleLabel = StyleHeaderLabel(new Label { Text = ForPlatform("", "") }, headerFontSize, headerFontFamily, headerFontAttributes);
            Grid.SetRow(durationTitleLabel, 1);
            grid.Children.Add(durationTitleLabel);

            var durationLayout = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 3 };
            Grid.SetRow(durationLayout, 1);
            Grid.SetColumn(durationLayout, 1);

            // A FormatLabel is used so that the text is built from a bound format and a bound
            // value separately.
            var totalDurationLabel = StyleHeaderLabel(new FormatLabel(), headerFontSize, headerFontFamily, headerFontAttributes);
            totalDurationLabel.SetBinding(FormatLabel.StringFormatProperty, TimeUnitFormatBinding());
            totalDurationLabel.SetBinding(FormatLabel.ValueProperty, DurationBinding("", ""));
            durationLayout.Children.Add(totalDurationLabel);

            var totalUnitLabel = StyleHeaderLabel(new Label(), headerFontSize, headerFontFamily, headerFontAttributes);
            totalUnitLabel.SetBinding(Label.TextProperty, CollectionViewBinding(""));
            durationLayout.Children.Add(totalUnitLabel);

            grid.Children.Add(durationLayout);

            // Row 2: duration details
            var detailsLayout = new CustomStackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 2,
                BackgroundColor = Color.White
            };
            // Spans both columns so the detail labels use the full width of the item.
            Grid.SetColumnSpan(detailsLayout, 2);
            Grid.SetRow(detailsLayout, 2);

            detailsLayout.Children.Add(new Label
            {
                Text = "",
                FontSize = ParseFontSize(detailFontSize),
                LineBreakMode = LineBreakMode.TailTruncation
            });

            var detailUnitLabel = new Label { FontSize = ParseFontSize(detailFontSize) };
            detailUnitLabel.SetBinding(Label.TextProperty, CollectionViewBinding(""));
            detailsLayout.Children.Add(detailUnitLabel);

            detailsLayout.Children.Add(new Label
            {
                Text = "",
                FontSize = ParseFontSize(detailFontSize),
                Margin = new Thickness(-1, 0, 0, 0)
            });

            detailsLayout.Children.Add(CreateDetailDurationLabel(detailFontSize, ""));

            detailsLayout.Children.Add(new Label
            {
                Text = "",
                FontSize = ParseFontSize(detailFontSize),
                LineBreakMode = LineBreakMode.HeadTruncation
            });

            detailsLayout.Children.Add(CreateDetailDurationLabel(detailFontSize, ""));

            detailsLayout.Children.Add(new Label
            {
                Text = "",
                FontSize = ParseFontSize(detailFontSize),
                LineBreakMode = LineBreakMode.HeadTruncation
            });

            detailsLayout.Children.Add(CreateDetailDurationLabel(detailFontSize, ""));

            grid.Children.Add(detailsLayout);

            // Row 3: date and time
            var dateLayout = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0 };
            Grid.SetColumnSpan(dateLayout, 2);
            Grid.SetRow(dateLayout, 3);

            var dateTimePicker = new DateTimePicker
            {
                Margin = new Thickness(0, 0, 0, 2),
                TextColor = accentColor,
                StackOrientation = StackOrientation.Horizontal,
                FontSize = 12
            };
            dateTimePicker.SetBinding(DateTimePicker.DateTimeProperty, CollectionViewBinding(""));
            dateTimePicker.SetBinding(DateTimePicker.StringFormatProperty, CollectionViewBinding(""));
            // Changes the user makes to the date are handled by the page, not written back through
            // a two-way binding.
            dateTimePicker.DateTimeChanged += OnItemDateTimeChanged;
            dateLayout.Children.Add(dateTimePicker);

            dateLayout.Children.Add(new Label
            {
                Text = "",
                FontSize = ParseFontSize(detailFontSize),
                Margin = new Thickness(10, 0)
            });

            var secondDateLabel = new FormatLabel { FontSize = ParseFontSize(detailFontSize) };
            secondDateLabel.SetBinding(FormatLabel.ValueProperty, CollectionViewBinding(""));
            secondDateLabel.SetBinding(FormatLabel.StringFormatProperty, CollectionViewBinding(""));
            dateLayout.Children.Add(secondDateLabel);

            dateLayout.Children.Add(new Label
            {
                Text = "",
                Margin = new Thickness(5, 0, 0, 0),
                FontSize = ParseFontSize(detailFontSize)
            });

            grid.Children.Add(dateLayout);

            // Row 4: action button
            var actionButton = new CustomButton
            {
                Text = "",
                TextColor = accentColor,
                BackgroundColor = Color.Transparent,
                BorderColor = Color.FromRgb(75, 150, 247),
                BorderWidth = 0.5,
                Padding = new Thickness(0),
                CornerRadius = 0
            };
            Grid.SetColumnSpan(actionButton, 2);
            Grid.SetRow(actionButton, 4);
            // Every item view shares this one handler, so the handler has to work out which port
            // call the click came from.
            actionButton.Clicked += OnItemButtonClicked;
            grid.Children.Add(actionButton);

            return grid;
        }

        /// <summary>
        /// Builds one duration cell of the details row; the time-unit format comes from the label
        /// itself, and the value comes from a duration and unit pair on the enclosing
        /// DXCollectionView.
        /// </summary>
        private static FormatLabel CreateDetailDurationLabel(string fontSize, string durationPath)
        {
            var label = new FormatLabel
            {
                FontSize = ParseFontSize(fontSize),
                Margin = new Thickness(0, 0, 6, 0)
            };
            label.SetBinding(FormatLabel.StringFormatProperty, TimeUnitFormatBinding());
            label.SetBinding(FormatLabel.ValueProperty, DurationBinding(durationPath, ""));
            return label;
        }

        /// <summary>
        /// Applies the shared header look and returns the same instance typed as T, so a
        /// FormatLabel keeps its own bindable properties after styling.
        /// </summary>
        private static T StyleHeaderLabel<T>(T label, string fontSize, string fontFamily, string fontAttributes) where T : Label
        {
            label.FontSize = ParseFontSize(fontSize);
            label.FontFamily = fontFamily;
            // The attribute string is parsed the same way XAML parses it, so a combined value such
            // as "Bold,Italic" works here too.
            label.FontAttributes = (FontAttributes)new FontAttributesConverter().ConvertFromInvariantString(fontAttributes);
            label.TextColor = Color.Black;
            return label;
        }

        private static Binding CollectionViewBinding(string path, IValueConverter converter = null, BindingMode mode = BindingMode.Default)
        {
            // Bindings resolve against the nearest DXCollectionView ancestor rather than the
            // item's BindingContext, so every row reads the same collection-level values; the view
            // only works once it is placed inside a DXCollectionView.
            var source = new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(DXCollectionView));
            return new Binding(path, mode, converter, source: source);
        }

        private static Binding TimeUnitFormatBinding()
        {
            // Binding to Self with an empty path hands the label itself to the converter, which
            // derives the number format from it.
            return new Binding("", converter: new TimeUnitTypeNumberFormatConverter(), source: RelativeBindingSource.Self);
        }

        /// <summary>
        /// Combines a duration and its unit; both parts are OneWay, so the converted text never
        /// writes back to the collection view.
        /// </summary>
        private static MultiBinding DurationBinding(string durationPath, string unitPath)
        {
            // The converter receives the values in the order added below: duration first, unit
            // second.
            var binding = new MultiBinding { Converter = new DurationConverter() };
            binding.Bindings.Add(CollectionViewBinding(durationPath, mode: BindingMode.OneWay));
            binding.Bindings.Add(CollectionViewBinding(unitPath, mode: BindingMode.OneWay));
            return binding;
        }

        private static string ForPlatform(string android, string other)
        {
            // Android gets its own value; every other platform shares the second argument.
            return Device.RuntimePlatform == Device.Android ? android : other;
        }

        private static double ParseFontSize(string value)
        {
            // Uses the XAML font size converter, so named sizes as well as plain numbers are
            // accepted; a string it cannot parse throws while the item view is being built.
            return (double)new FontSizeConverter().ConvertFromInvariantString(value);
        }

        private static GridLength ParseGridLength(string value)
        {
            // Parses the same forms as XAML, such as "Auto", "*", "2*" or "40"; unparseable text
            // throws.
            return (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString(value);
        }
    }
}
