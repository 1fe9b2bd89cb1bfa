/*
 * Builds a bottom sheet from two views stacked in one grid: a half-transparent black backdrop and
 * a white rounded frame aligned to the bottom. SheetHeight and SheetContent are copied into the
 * frame by their change callbacks. OpenSheet and CloseSheet only switch the visibility of both
 * views and IsOpen, with no animation.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DistanceMobile.Controls
{
    /// <summary>
    /// A sheet that rises from the bottom over a dimmed backdrop. SheetContent is shown in the
    /// sheet, SheetHeight sets its height, and a tap on the backdrop raises Backdrop_Tapped.
    /// The sheet is hidden until OpenSheet and hidden again by CloseSheet.
    /// </summary>
    [ContentProperty(nameof(SheetContent))]
    public class BottomSheetControl : ContentView
    {
        /// <summary>
        /// The default is 285. A change is copied to the frame's HeightRequest, and the constructor
        /// reads the default into the frame.
        /// </summary>
        public static readonly BindableProperty SheetHeightProperty =
            BindableProperty.Create(nameof(SheetHeight), typeof(double), typeof(BottomSheetControl), 285d,
                propertyChanged: (b, o, n) => ((BottomSheetControl)b).sheetFrame.HeightRequest = (double)n);

        public static readonly BindableProperty SheetContentProperty =
            BindableProperty.Create(nameof(SheetContent), typeof(View), typeof(BottomSheetControl), null,
                propertyChanged: (b, o, n) => ((BottomSheetControl)b).sheetFrame.Content = (View)n);

        readonly BoxView backdrop;
        readonly Frame sheetFrame;

        /// <summary>
        /// Raised with this control as sender. The sheet does not close itself on a backdrop tap,
        /// so the handler must call CloseSheet.
        /// </summary>
        public event EventHandler Backdrop_Tapped;

        public double SheetHeight
        {
            get => (double)GetValue(SheetHeightProperty);
            set => SetValue(SheetHeightProperty, value);
        }

        public View SheetContent
        {
            get => (View)GetValue(SheetContentProperty);
            set => SetValue(SheetContentProperty, value);
        }

        public bool IsOpen { get; private set; }

        public BottomSheetControl()
        {
            backdrop = new BoxView { BackgroundColor = Color.Black, Opacity = 0.4, IsVisible = false };
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => Backdrop_Tapped?.Invoke(this, e);
            backdrop.GestureRecognizers.Add(tap);

            sheetFrame = new Frame
            {
                BackgroundColor = Color.White,
                CornerRadius = 10,
                HasShadow = false,
                Padding = new Thickness(10),
                VerticalOptions = LayoutOptions.End,
                HeightRequest = SheetHeight,
                IsVisible = false
            };

            // Both children share the grid's single cell. The frame is added after the backdrop,
            // so it is drawn above it.
            var grid = new Grid();
            grid.Children.Add(backdrop);
            grid.Children.Add(sheetFrame);
            Content = grid;
        }

        /// <summary>
        /// Completes at once. Calling it while the sheet is already open only sets the same values
        /// again.
        /// </summary>
        public Task OpenSheet()
        {
            backdrop.IsVisible = true;
            sheetFrame.IsVisible = true;
            IsOpen = true;
            return Task.CompletedTask;
        }

        public Task CloseSheet()
        {
            sheetFrame.IsVisible = false;
            backdrop.IsVisible = false;
            IsOpen = false;
            return Task.CompletedTask;
        }
    }
}
