using System;
using DistanceMobile.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DistanceMobile.Views
{
    /// <summary>
    /// The viewer page for ViewViewModel: a WebView showing what the caller passed. An absolute
    /// http(s) address is loaded; any other text (a document or a relative address) is shown as
    /// it is.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewPage : ContentPage
    {
        public ViewPage(object parameter)
        {
            InitializeComponent();
            BindingContext = new ViewViewModel();

            var text = parameter?.ToString() ?? string.Empty;
            if (Uri.TryCreate(text, UriKind.Absolute, out var uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
            {
                webView.Source = new UrlWebViewSource { Url = uri.AbsoluteUri };
            }
            else
            {
                webView.Source = new HtmlWebViewSource { Html = "<pre>" + System.Net.WebUtility.HtmlEncode(text) + "</pre>" };
            }
        }
    }
}
