/*
 * Gives pages a call that hides the keyboard through a platform service from DependencyService.
 */
using Xamarin.Forms;

namespace DistanceMobile.Views
{
    public static class PageExtension
    {
        /// <summary>
        /// Looked up on each access rather than cached.
        /// </summary>
        static Services.IKeyboardHelper KeyboardHelper => DependencyService.Get<Services.IKeyboardHelper>();
        public static void HideKeyboard(this Page page)
        {
            KeyboardHelper.HideKeyboard();
        }
    }
}
