// Stand-in for Android.App: Activity and its attribute, the Application context, the date picker
// dialog, and ActivityThread, the framework part that launches an activity through its lifecycle.
using System;
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace Android.App
{
    /// <summary>Declares an activity in the manifest; a subclass is not declared by its base's attribute.</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
    }

    public class Application : ContextWrapper
    {
        /// <summary>The application's context; the device sets it up when it starts the app.</summary>
        public static Context Context { get; internal set; } = new Context();
    }

    public class Activity : ContextWrapper
    {
        public Activity()
        {
            Window = new Android.Views.Window(this);
        }

        public Android.Views.Window Window { get; }

        /// <summary>The view that has focus in this activity's window, if any.</summary>
        public Android.Views.View CurrentFocus => Window.FocusedView;

        /// <summary>The theme resource last set with SetTheme (0 = the manifest's).</summary>
        public int ThemeResId { get; private set; }

        public bool IsFinishing { get; private set; }

        public virtual void SetTheme(int resid)
        {
            ThemeResId = resid;
        }

        public void Finish()
        {
            IsFinishing = true;
        }

        protected internal virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected internal virtual void OnResume()
        {
        }

        protected internal virtual void OnPause()
        {
        }

        public virtual void OnBackPressed()
        {
            Finish();
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }
    }

    /// <summary>
    /// Launches activities as the Android framework does: attach the base context, then
    /// OnCreate and OnResume.
    /// </summary>
    public static class ActivityThread
    {
        public static Activity Launch(Type activityType, Context baseContext, Bundle savedInstanceState = null)
        {
            var activity = (Activity)System.Activator.CreateInstance(activityType);
            Application.Context = baseContext;
            activity.AttachBaseContext(baseContext);
            activity.OnCreate(savedInstanceState);
            activity.OnResume();
            return activity;
        }

        public static void Pause(Activity activity) => activity.OnPause();

        public static void Resume(Activity activity) => activity.OnResume();
    }

    /// <summary>
    /// A date dialog. Show() puts it on screen, where the device sets its date and presses a
    /// button; the positive button reports the date unless SetButton gave it another handler.
    /// </summary>
    public class DatePickerDialog : Java.Lang.Object
    {
        readonly EventHandler<DateSetEventArgs> callBack;
        EventHandler<DialogClickEventArgs> positive;
        string positiveText = "OK";

        public DatePickerDialog(Context context, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth)
        {
            Context = context;
            this.callBack = callBack;
            DatePicker = new Android.Widget.DatePicker();
            DatePicker.UpdateDate(year, monthOfYear, dayOfMonth);
        }

        public Context Context { get; }

        public Android.Widget.DatePicker DatePicker { get; }

        public bool IsShowing { get; private set; }

        public string PositiveText => positiveText;

        /// <summary>Called with each dialog shown, and with null when it goes (the device listens).</summary>
        public static event Action<DatePickerDialog, bool> ShowingChanged;

        public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler)
        {
            if (whichButton == (int)DialogButtonType.Positive)
            {
                positiveText = text;
                positive = handler;
            }
        }

        public void Show()
        {
            if (IsShowing)
                return;
            IsShowing = true;
            ShowingChanged?.Invoke(this, true);
        }

        public void Hide() => Dismiss();

        public void Dismiss()
        {
            if (!IsShowing)
                return;
            IsShowing = false;
            ShowingChanged?.Invoke(this, false);
        }

        /// <summary>The user presses a button: the dialog closes and the button's handler runs.</summary>
        public void Click(DialogButtonType which)
        {
            Dismiss();
            if (which != DialogButtonType.Positive)
            {
                Canceled?.Invoke(this, EventArgs.Empty);
                return;
            }
            if (positive != null)
                positive(this, new DialogClickEventArgs((int)which));
            else
                callBack?.Invoke(this, new DateSetEventArgs(DatePicker.Year, DatePicker.Month, DatePicker.DayOfMonth));
        }

        public event EventHandler Canceled;

        public class DateSetEventArgs : EventArgs
        {
            public DateSetEventArgs(int year, int monthOfYear, int dayOfMonth)
            {
                Year = year;
                MonthOfYear = monthOfYear;
                DayOfMonth = dayOfMonth;
            }

            public int Year { get; }
            public int MonthOfYear { get; }
            public int DayOfMonth { get; }
            public DateTime Date => new DateTime(Year, MonthOfYear + 1, DayOfMonth);
        }
    }
}
