/*
 * Builds the estimation analyzer page in code: a combo box bound to EstimationAnalyzerType picks
 * one of four figures, and each figure gets an input caption and editor plus a summary caption and
 * value. The helpers bind every one of these controls' visibility to that same selection through
 * IsEqualConverter; captions and editors use the reverted comparison, summary rows the plain one.
 * Apply hands off to OnApplyClicked.
 */
using DevExpress.XamarinForms.Editors;
using DistanceMobile.Controls;
using DistanceMobile.Converters;
using DistanceMobileCore.Types;
using Xamarin.Forms;

namespace DistanceMobile.Views
{
    public partial class EstimationAnalyzerPage : ContentPage
    {
        private void InitializeComponent()
        {
            this.SetBinding(Page.TitleProperty, "Title");
            BackgroundColor = (Color)Application.Current.Resources["Background"];

            var titleLabel = new Label
            {
                TextColor = Color.Black,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 16,
                FontAttributes = FontAttributes.Bold
            };
            titleLabel.SetBinding(Label.TextProperty, "Title");
            NavigationPage.SetTitleView(this, titleLabel);

            var rootGrid = new Grid { Padding = new Thickness(10) };
            var mainStack = new StackLayout();

            var analyzerComboBox = new ComboBoxEdit
            {
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(10, 0, 0, 0),
                HeightRequest = 40
            };
            analyzerComboBox.SetBinding(ComboBoxEdit.SelectedValueProperty, "EstimationAnalyzerType");
            analyzerComboBox.SetValue(EditBase.TextFontSizeProperty, Device.GetNamedSize(NamedSize.Medium, analyzerComboBox));
            analyzerComboBox.SetValue(ItemsEditBase.ItemsSourceProperty, new[]
            {
                EstimatonAnalyzerType.Freight,
                EstimatonAnalyzerType.Quantity,
                EstimatonAnalyzerType.Hire,
                EstimatonAnalyzerType.Profit
            });
            mainStack.Children.Add(analyzerComboBox);

            var selectionGrid = new Grid();
            selectionGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            selectionGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var captionStack = new StackLayout();
            captionStack.Children.Add(CreateAnalyzerCaption("Freight", EstimatonAnalyzerType.Freight));
            captionStack.Children.Add(CreateAnalyzerCaption("Quantity", EstimatonAnalyzerType.Quantity));
            captionStack.Children.Add(CreateAnalyzerCaption("Daily hire", EstimatonAnalyzerType.Hire));
            captionStack.Children.Add(CreateAnalyzerCaption("Profit", EstimatonAnalyzerType.Profit));
            selectionGrid.Children.Add(captionStack);

            var editorStack = new StackLayout();
            Grid.SetColumn(editorStack, 1);
            // The solved figure's hidden editor stays bound, so the limits are wide enough not to
            // clamp it; Apply checks the ranges and shows the message.
            editorStack.Children.Add(CreateParameterEditor("Estimation.Freight", 999999999999m, -999999999999m, EstimatonAnalyzerType.Freight));
            editorStack.Children.Add(CreateParameterEditor("Estimation.Quantity", 999999999999m, -999999999999m, EstimatonAnalyzerType.Quantity));
            editorStack.Children.Add(CreateParameterEditor("Estimation.DailyHire", 999999999999m, -999999999999m, EstimatonAnalyzerType.Hire));
            editorStack.Children.Add(CreateParameterEditor("Estimation.Profit", 999999999999m, -999999999999m, EstimatonAnalyzerType.Profit));
            selectionGrid.Children.Add(editorStack);
            mainStack.Children.Add(selectionGrid);

            var summaryGrid = new Grid { Padding = new Thickness(10) };
            summaryGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            summaryGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var summaryCaptionStack = new StackLayout();
            summaryCaptionStack.Children.Add(CreateSummaryCaption("Freight", EstimatonAnalyzerType.Freight));
            summaryCaptionStack.Children.Add(CreateSummaryCaption("Quantity", EstimatonAnalyzerType.Quantity));
            summaryCaptionStack.Children.Add(CreateSummaryCaption("Daily hire", EstimatonAnalyzerType.Hire));
            summaryCaptionStack.Children.Add(CreateSummaryCaption("Profit", EstimatonAnalyzerType.Profit));
            summaryGrid.Children.Add(summaryCaptionStack);

            var summaryValueStack = new StackLayout();
            Grid.SetColumn(summaryValueStack, 1);
            summaryValueStack.Children.Add(CreateSummaryValue("Estimation.Freight", EstimatonAnalyzerType.Freight));
            summaryValueStack.Children.Add(CreateSummaryValue("Estimation.Quantity", EstimatonAnalyzerType.Quantity));
            summaryValueStack.Children.Add(CreateSummaryValue("Estimation.DailyHire", EstimatonAnalyzerType.Hire));
            summaryValueStack.Children.Add(CreateSummaryValue("Estimation.Profit", EstimatonAnalyzerType.Profit));
            summaryGrid.Children.Add(summaryValueStack);
            mainStack.Children.Add(summaryGrid);

            var detailsButton = new CustomButton
            {
                Text = "Apply",
                TextColor = new Color(0.0941176488995552, 0.4470588266849518, 0.9607843160629272, 1.0),
                BackgroundColor = Color.White,
                BorderWidth = 0.5,
                BorderColor = new Color(0.29411765933036804, 0.5882353186607361, 0.9686274528503418, 1.0),
                Padding = new Thickness(0),
                CornerRadius = 0,
                Margin = new Thickness(10),
                HeightRequest = 35
            };
            detailsButton.Clicked += OnApplyClicked;
            mainStack.Children.Add(detailsButton);

            rootGrid.Children.Add(mainStack);
            Content = rootGrid;
        }

        /// <summary>
        /// Returns a new binding per call, so each control gets its own converter instance compared
        /// against its own figure.
        /// </summary>
        private static Binding IsAnalyzer(EstimatonAnalyzerType type, bool revert)
        {
            var converter = new IsEqualConverter { ComparisonTarget = type };
            if (revert)
            {
                // Revert is only assigned when requested, so a false argument leaves the
                // converter's default.
                converter.Revert = true;
            }
            return new Binding("EstimationAnalyzerType", converter: converter);
        }

        private static Label CreateAnalyzerCaption(string text, EstimatonAnalyzerType type)
        {
            var label = new Label
            {
                Text = text,
                FontSize = 11,
                Margin = new Thickness(9)
            };
            label.SetBinding(VisualElement.IsVisibleProperty, IsAnalyzer(type, true));
            return label;
        }

        private static NumericEdit CreateParameterEditor(string path, decimal maxValue, decimal minValue, EstimatonAnalyzerType type)
        {
            var editor = new NumericEdit { HeightRequest = 40 };
            // Concatenating the enum yields its name, so Freight gives "editFreight".
            editor.AutomationId = "edit" + type;
            editor.SetValue(EditBase.ReturnTypeProperty, ReturnType.Next);
            editor.SetValue(NumericEdit.DisplayFormatProperty, "0.0");
            editor.SetValue(NumericEdit.SelectValueOnFocusProperty, true);
            editor.SetValue(EditBase.TextFontSizeProperty, Device.GetNamedSize(NamedSize.Medium, editor));
            editor.SetValue(NumericEdit.AllowLoopingProperty, false);
            // The path is relative to the page's binding context, e.g. "Estimation.Freight".
            editor.SetBinding(NumericEdit.ValueProperty, path);
            // Input may carry two decimals even though the display format shows one.
            editor.SetValue(NumericEdit.MaxDecimalDigitCountProperty, 2);
            editor.SetValue(NumericEdit.MaxValueProperty, maxValue);
            editor.SetValue(NumericEdit.MinValueProperty, minValue);
            editor.SetBinding(VisualElement.IsVisibleProperty, IsAnalyzer(type, true));
            return editor;
        }

        private static Label CreateSummaryCaption(string text, EstimatonAnalyzerType type)
        {
            var label = new Label
            {
                Text = text,
                Margin = new Thickness(9),
                FontAttributes = FontAttributes.Bold
            };
            label.FontSize = Device.GetNamedSize(NamedSize.Medium, label);
            label.SetBinding(VisualElement.IsVisibleProperty, IsAnalyzer(type, false));
            return label;
        }

        private static Label CreateSummaryValue(string path, EstimatonAnalyzerType type)
        {
            var label = new Label
            {
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Red,
                HorizontalTextAlignment = TextAlignment.End,
                FontSize = 16,
                Margin = new Thickness(9)
            };
            // As with editors, Profit gives "solvedProfit".
            label.AutomationId = "solved" + type;
            // The number is shown through NumberFormatConverter rather than as raw bound text.
            label.SetBinding(Label.TextProperty, new Binding(path, converter: new NumberFormatConverter()));
            label.SetBinding(VisualElement.IsVisibleProperty, IsAnalyzer(type, false));
            return label;
        }
    }
}
