// Stand-in for DevExpress.XamarinForms.Popup.DXPopup: a view shown over the page while IsOpen is true.
using System;
using Xamarin.Forms;

namespace DevExpress.XamarinForms.Popup
{
    /// <summary>
    /// The popup sits in the page's layout like any view and is visible only while open, so a
    /// walk over the visual tree sees its content exactly when a user would. Opening raises
    /// Opened and closing raises Closed.
    /// </summary>
    [ContentProperty("Content")]
    public class DXPopup : ContentView
    {
        public static readonly BindableProperty IsOpenProperty = BindableProperty.Create(
            nameof(IsOpen), typeof(bool), typeof(DXPopup), false, BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => ((DXPopup)bindable).OnIsOpenChanged((bool)newValue));

        public DXPopup()
        {
            IsVisible = false;
        }

        public event EventHandler Opened;

        public event EventHandler Closed;

        /// <summary>
        /// Device entry point: setting it opens or closes the popup, as a tap on a button or on
        /// the scrim would.
        /// </summary>
        public bool IsOpen
        {
            get => (bool)GetValue(IsOpenProperty);
            set => SetValue(IsOpenProperty, value);
        }

        /// <summary>Nothing is animated without a screen; the flag is kept.</summary>
        public bool AllowAnimation { get; set; } = true;

        /// <summary>No scrim is drawn without a screen; the flag is kept.</summary>
        public bool AllowScrim { get; set; } = true;

        void OnIsOpenChanged(bool isOpen)
        {
            IsVisible = isOpen;
            if (isOpen)
                Opened?.Invoke(this, EventArgs.Empty);
            else
                Closed?.Invoke(this, EventArgs.Empty);
        }
    }
}
