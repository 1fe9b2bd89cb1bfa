// Stand-in for Android.Views: the window, its views and focus, and the input method manager
// (the soft keyboard).
using System;
using Android.OS;

namespace Android.Views
{
    public class View : Java.Lang.Object
    {
        internal Window window;

        /// <summary>The token of the window this view is attached to, or null.</summary>
        public IBinder WindowToken => window?.Token;

        public bool IsFocused => window != null && window.FocusedView == this;

        /// <summary>Clears focus from this view, or from the focused view inside it (the decor view holds every view).</summary>
        public virtual void ClearFocus()
        {
            if (window != null && (window.FocusedView == this || window.DecorView == this))
                window.SetFocus(null);
        }
    }

    public class Window : Java.Lang.Object
    {
        sealed class Binder : IBinder
        {
        }

        public Window(Android.Content.Context context)
        {
            Context = context;
            DecorView = new View { window = this };
        }

        public Android.Content.Context Context { get; }

        internal IBinder Token { get; } = new Binder();

        public View DecorView { get; }

        public View FocusedView { get; private set; }

        /// <summary>Raised when the focused view changes (old, new).</summary>
        public event Action<View, View> FocusChanged;

        /// <summary>Gives focus to the view, attaching it to this window (null clears focus).</summary>
        public void SetFocus(View view)
        {
            var old = FocusedView;
            if (old == view)
                return;
            if (view != null)
                view.window = this;
            FocusedView = view;
            FocusChanged?.Invoke(old, view);
        }
    }
}

namespace Android.Views.InputMethods
{
    [Flags]
    public enum HideSoftInputFlags
    {
        None = 0,
        ImplicitOnly = 1,
        NotAlways = 2,
    }

    public class InputMethodManager : Java.Lang.Object
    {
        IBinder shownFor;

        public bool IsAcceptingText => shownFor != null;

        /// <summary>Raised when the soft keyboard shows (true) or hides (false).</summary>
        public event Action<bool> KeyboardChanged;

        public bool ShowSoftInput(View view)
        {
            if (view?.WindowToken == null)
                return false;
            shownFor = view.WindowToken;
            KeyboardChanged?.Invoke(true);
            return true;
        }

        /// <summary>Hides the keyboard if it is shown for the window the token names.</summary>
        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags)
        {
            if (windowToken == null || shownFor != windowToken)
                return false;
            shownFor = null;
            KeyboardChanged?.Invoke(false);
            return true;
        }
    }
}
