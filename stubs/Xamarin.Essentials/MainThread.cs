// Stand-in for Xamarin.Essentials MainThread: work is handed to the Xamarin.Forms main-thread
// queue (Device.InvokeOnMainThreadAsync), which the Android stand-in (stubs/Android) provides.
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Xamarin.Essentials
{
    public static class MainThread
    {
        public static Task InvokeOnMainThreadAsync(Func<Task> funcTask) => Device.InvokeOnMainThreadAsync(funcTask);
    }
}
