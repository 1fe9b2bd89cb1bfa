/*
 * Android IKeyboardHelper service that hides the soft keyboard for the focused view of the current
 * activity, then clears focus from its whole window.
 */
using DistanceMobile.Services;
using Xamarin.Forms;
using AT = Android.Text;

[assembly: Dependency(typeof(DistanceMobile.Droid.KeyboardHelper))]

namespace DistanceMobile.Droid
{
    public class KeyboardHelper : IKeyboardHelper
    {
        public void HideKeyboard()
        {
            var context = Forms.Context;

            var inputMethodManager = context.GetSystemService(global::Android.Content.Context.InputMethodService) as global::Android.Views.InputMethods.InputMethodManager;

            // Returns without doing anything if the input service is unavailable or the Forms
            // context is not an Activity.
            if (inputMethodManager == null || !(context is global::Android.App.Activity))
                return;

            var activity = context as global::Android.App.Activity;
            // The token is null when no view has focus, and the hide call is still made with it.
            var token = activity.CurrentFocus?.WindowToken;

            inputMethodManager.HideSoftInputFromWindow(token, global::Android.Views.InputMethods.HideSoftInputFlags.None);
            activity.Window.DecorView.ClearFocus();
        }
    }
}
