// Stand-in for the Xamarin.CommunityToolkit toast: DisplayToastAsync hands the message to the device through
// Toast.Shown and keeps it in Toast.History.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.Extensions
{
    public static class VisualElementExtension
    {
        /// <summary>
        /// Shows <paramref name="message"/> for <paramref name="durationMilliseconds"/>. The task
        /// ends when the toast goes away: when the time is up or when the device dismisses it.
        /// </summary>
        public static Task DisplayToastAsync(this VisualElement visualElement, string message, int durationMilliseconds = 3000)
        {
            if (visualElement == null)
                throw new ArgumentNullException(nameof(visualElement));
            return Toast.Show(message, durationMilliseconds);
        }
    }

    /// <summary>
    /// The toasts shown so far. A toast waits for its duration unless the device dismisses it.
    /// </summary>
    public static class Toast
    {
        static readonly object gate = new object();
        static readonly List<string> history = new List<string>();
        static readonly List<TaskCompletionSource<bool>> showing = new List<TaskCompletionSource<bool>>();

        /// <summary>Raised with the message of each toast as it is shown.</summary>
        public static event Action<string> Shown;

        /// <summary>Every message shown, oldest first.</summary>
        public static IReadOnlyList<string> History
        {
            get
            {
                lock (gate)
                    return history.ToArray();
            }
        }

        /// <summary>
        /// Device entry point: swipes away every toast on screen, so their callers go on at once.
        /// </summary>
        public static void Dismiss()
        {
            TaskCompletionSource<bool>[] toasts;
            lock (gate)
            {
                toasts = showing.ToArray();
                showing.Clear();
            }
            foreach (var toast in toasts)
                toast.TrySetResult(true);
        }

        internal static async Task Show(string message, int durationMilliseconds)
        {
            var toast = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            lock (gate)
            {
                history.Add(message);
                showing.Add(toast);
            }
            Shown?.Invoke(message);

            await Task.WhenAny(toast.Task, Task.Delay(Math.Max(0, durationMilliseconds)));
            lock (gate)
                showing.Remove(toast);
        }
    }
}
