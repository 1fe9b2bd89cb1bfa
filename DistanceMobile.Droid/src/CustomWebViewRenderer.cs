/*
 * Applies to every Forms WebView on Android, so pages lay out at their declared viewport width and
 * open zoomed out to fit the screen.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using _WebView = Android.Webkit.WebView;

[assembly: ExportRenderer(typeof(WebView), typeof(DistanceMobile.Droid.CustomWebViewRenderer))]

namespace DistanceMobile.Droid
{
    public class CustomWebViewRenderer : WebViewRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<WebView> e)
        {
            base.OnElementChanged(e);

            // Settings are changed only once a native WebView exists.
            if (Control != null)
            {
                Control.Settings.LoadWithOverviewMode = true;

                Control.Settings.UseWideViewPort = true;
            }
        }
    }
}
