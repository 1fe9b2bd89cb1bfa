using System;
using Xamarin.Forms;

namespace DistanceMobile.Controls
{
    /// <summary>
    /// A StackLayout that can be tapped like a button. A tap on the layout raises Clicked with the
    /// layout as sender; InvokeClickedEvent raises it for taps caught by a child.
    /// </summary>
    public class CustomStackLayout : StackLayout
    {
        public event EventHandler Clicked;

        public CustomStackLayout()
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => InvokeClickedEvent(this, e);
            GestureRecognizers.Add(tap);
        }

        public void InvokeClickedEvent(object sender, EventArgs e)
        {
            Clicked?.Invoke(sender, e);
        }
    }
}
