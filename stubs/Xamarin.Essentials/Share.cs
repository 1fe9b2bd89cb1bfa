// Stand-in for Xamarin.Essentials Share and Browser: instead of opening the system share sheet or
// a browser, each request is handed to whoever subscribes (the device stand-in prints it).
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Share
    {
        /// <summary>Raised for each share request; the device stand-in shows the text.</summary>
        public static event EventHandler<ShareTextRequest> Requested;

        public static Task RequestAsync(ShareTextRequest request)
        {
            if (request == null)
                throw new ArgumentNullException(nameof(request));
            Requested?.Invoke(null, request);
            return Task.CompletedTask;
        }
    }

    public class ShareTextRequest
    {
        public string Title { get; set; }

        public string Text { get; set; }

        public string Uri { get; set; }
    }

    public static class Browser
    {
        /// <summary>Raised for each URL the app opens; the device stand-in shows it.</summary>
        public static event EventHandler<Uri> Opened;

        public static Task OpenAsync(string uri)
        {
            Opened?.Invoke(null, new Uri(uri));
            return Task.CompletedTask;
        }
    }
}
