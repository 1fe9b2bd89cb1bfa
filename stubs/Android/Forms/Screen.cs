// Stand-in for the Xamarin.Forms Android platform's window: it shows the application's pages as the
// Android Platform class does. After each piece of main-thread work it finds the pages on screen,
// sends them Appearing/Disappearing, marks them and their elements platform-enabled (Xamarin.Forms
// holds alerts and action sheets until then), creates the renderers registered with
// [assembly: ExportRenderer] for their elements, lays them out on a 360 x 640 screen, and keeps the
// alerts, action sheets, prompts, date and time dialogs open until the device answers them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views.InputMethods;
using Xamarin.Forms.Internals;
using AView = Android.Views.View;

namespace Xamarin.Forms.Platform.Android
{
    public enum DialogKind
    {
        Alert,
        ActionSheet,
        Prompt,
        Date,
        Time,
    }

    /// <summary>A dialog on screen, waiting for one of its buttons.</summary>
    public sealed class PendingDialog
    {
        readonly Action<string, string> answer;

        internal PendingDialog(DialogKind kind, string title, string message, IEnumerable<string> buttons, string cancel, Action<string, string> answer, DatePickerDialog date = null)
        {
            Kind = kind;
            Title = title;
            Message = message;
            Buttons = buttons.Where(b => b != null).ToList();
            CancelButton = cancel;
            this.answer = answer;
            DateDialog = date;
        }

        public DialogKind Kind { get; }
        public string Title { get; }
        public string Message { get; }
        public IReadOnlyList<string> Buttons { get; }

        /// <summary>The button the back key presses (null for none).</summary>
        public string CancelButton { get; }

        /// <summary>The date dialog behind a Date dialog.</summary>
        public DatePickerDialog DateDialog { get; }

        /// <summary>The time a Time dialog's wheels show (the device turns them).</summary>
        public TimeSpan? Time { get; set; }

        public string Input { get; internal set; }

        /// <summary>
        /// Presses the button named by its text (or "#n" for the n-th button, for blank texts);
        /// a prompt's input goes with it.
        /// </summary>
        public void Answer(string button, string input = null)
        {
            var chosen = Buttons.FirstOrDefault(b => string.Equals(b, button, StringComparison.OrdinalIgnoreCase));
            if (chosen == null && button != null && button.StartsWith("#") && int.TryParse(button.Substring(1), out var index) && index >= 0 && index < Buttons.Count)
                chosen = Buttons[index];
            if (chosen == null)
                throw new ArgumentException($"The dialog has no button \"{button}\"; it has: {string.Join(", ", Buttons.Select(b => "\"" + b + "\""))}");
            Looper.MainLooper.Send(() =>
            {
                Screen.Current.Close(this);
                answer(chosen, input);
            });
        }

        /// <summary>Closes the dialog as the back key does.</summary>
        public void Cancel() => Answer(CancelButton ?? (Buttons.Count > 0 ? Buttons[Buttons.Count - 1] : null));

        public override string ToString()
        {
            var date = DateDialog != null ? " " + DateDialog.DatePicker.DateTime.ToString("yyyy-MM-dd") : Time != null ? " " + Time.Value.ToString(@"hh\:mm") : "";
            return $"[{Kind}{date}] {Title} {Message}".TrimEnd() + " | " + string.Join(" | ", Buttons.Select(b => "[" + b + "]"));
        }
    }

    public sealed class Screen
    {
        public static Screen Current { get; } = new Screen();

        /// <summary>The screen's size in device-independent units.</summary>
        public static readonly Rectangle Bounds = new Rectangle(0, 0, 360, 640);

        readonly List<PendingDialog> dialogs = new List<PendingDialog>();
        readonly ConditionalWeakTable<VisualElement, object> enabled = new ConditionalWeakTable<VisualElement, object>();
        readonly ConditionalWeakTable<VisualElement, IVisualElementRenderer> renderers = new ConditionalWeakTable<VisualElement, IVisualElementRenderer>();
        readonly ConditionalWeakTable<VisualElement, AView> nativeViews = new ConditionalWeakTable<VisualElement, AView>();
        readonly Dictionary<AView, WeakReference<VisualElement>> elementsOfViews = new Dictionary<AView, WeakReference<VisualElement>>();
        List<Page> shown = new List<Page>();
        bool started;

        public Activity Activity { get; private set; }

        public Application Application { get; private set; }

        /// <summary>The innermost page on screen (the current tab of the current page, and so on).</summary>
        public Page CurrentPage => shown.LastOrDefault();

        /// <summary>The pages on screen, outermost first.</summary>
        public IReadOnlyList<Page> ShownPages => shown;

        public IReadOnlyList<PendingDialog> Dialogs
        {
            get
            {
                lock (dialogs)
                    return dialogs.ToList();
            }
        }

        public bool KeyboardShown => Keyboard?.IsAcceptingText == true;

        InputMethodManager Keyboard => (Activity ?? (Context)global::Android.App.Application.Context).GetSystemService(Context.InputMethodService) as InputMethodManager;

        public event Action<PendingDialog> DialogOpened;

        public event Action<Uri> UriOpened;

        public event Action<Exception> Crashed;

        internal void Start()
        {
            if (started)
                return;
            started = true;
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, args) =>
            {
                var buttons = args.Accept != null ? new[] { args.Accept, args.Cancel } : new[] { args.Cancel };
                Open(new PendingDialog(DialogKind.Alert, args.Title, args.Message, buttons, args.Cancel,
                    (button, input) => args.SetResult(args.Accept != null && button == args.Accept)));
            });
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, args) =>
            {
                var buttons = new[] { args.Destruction }.Concat(args.Buttons ?? Enumerable.Empty<string>()).Concat(new[] { args.Cancel });
                Open(new PendingDialog(DialogKind.ActionSheet, args.Title, null, buttons, args.Cancel, (button, input) => args.SetResult(button)));
            });
            MessagingCenter.Subscribe<Page, PromptArguments>(this, Page.PromptSignalName, (page, args) =>
            {
                var dialog = new PendingDialog(DialogKind.Prompt, args.Title, args.Message, new[] { args.Accept, args.Cancel }, args.Cancel,
                    (button, input) => args.SetResult(button == args.Accept ? Limit(input ?? args.InitialValue, args.MaxLength) : null));
                dialog.Input = args.InitialValue;
                Open(dialog);
            });
            DatePickerDialog.ShowingChanged += (date, showing) =>
            {
                if (showing)
                    Open(new PendingDialog(DialogKind.Date, null, null, new[] { date.PositiveText, "Cancel" }, "Cancel",
                        (button, input) => date.Click(button == "Cancel" ? DialogButtonType.Negative : DialogButtonType.Positive), date));
                else
                    lock (dialogs)
                        dialogs.RemoveAll(d => d.DateDialog == date);
            };
            Looper.MainLooper.AfterWork += Refresh;
            Looper.MainLooper.UnhandledException += OnCrash;
        }

        static string Limit(string text, int maxLength) => text != null && maxLength >= 0 && text.Length > maxLength ? text.Substring(0, maxLength) : text;

        void Open(PendingDialog dialog)
        {
            lock (dialogs)
                dialogs.Add(dialog);
            DialogOpened?.Invoke(dialog);
        }

        internal void Close(PendingDialog dialog)
        {
            lock (dialogs)
                dialogs.Remove(dialog);
        }

        internal void Attach(Activity activity, Application application)
        {
            Activity = activity;
            Application = application;
            shown = new List<Page>();
            // A new activity's window shows none of the old one's dialogs.
            lock (dialogs)
                dialogs.Clear();
            activity.Window.FocusChanged += OnFocusChanged;
            Refresh();
        }

        internal void OpenUri(Uri uri) => UriOpened?.Invoke(uri);

        /// <summary>
        /// An exception escaped the main thread: as on Android, it goes to the process's unhandled
        /// exception handlers and the app is gone.
        /// </summary>
        void OnCrash(Exception e)
        {
            var raise = typeof(AppContext).GetMethod("OnUnhandledException", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            try
            {
                raise?.Invoke(null, new object[] { e });
            }
            catch (Exception)
            {
                // A handler that throws changes nothing: the app is gone either way.
            }
            Activity?.Finish();
            Crashed?.Invoke(e);
        }

        /// <summary>Brings the screen up to date with the application's pages (on the main thread).</summary>
        public void Refresh()
        {
            if (!Looper.MainLooper.IsCurrentThread)
            {
                Looper.MainLooper.Send(Refresh);
                return;
            }
            var app = Application;
            if (app?.MainPage == null)
                return;

            var chain = new List<Page>();
            var modals = app.MainPage.Navigation.ModalStack;
            for (Page page = modals.Count > 0 ? modals[modals.Count - 1] : app.MainPage; page != null && !chain.Contains(page);)
            {
                chain.Add(page);
                page = page is FlyoutPage flyout ? flyout.Detail : (page as IPageContainer<Page>)?.CurrentPage;
            }

            var gone = shown.Where(p => !chain.Contains(p)).Reverse().ToList();
            shown = chain;
            foreach (var page in gone)
                page.SendDisappearing();
            foreach (var page in chain)
                Enable(page);
            foreach (var page in chain)
                page.SendAppearing();

            var root = chain[0];
            if (root.Bounds != Bounds)
                root.Layout(Bounds);
        }

        /// <summary>
        /// Marks the page and everything in it (and in its NavigationPage.TitleView) platform-enabled
        /// and gives each element its renderer.
        /// </summary>
        void Enable(Page page)
        {
            var titleView = NavigationPage.GetTitleView(page);
            var all = new Element[] { page }.Concat(((IElementController)page).Descendants());
            if (titleView != null)
                all = all.Concat(new Element[] { titleView }).Concat(((IElementController)titleView).Descendants());
            foreach (var element in all.OfType<VisualElement>().ToList())
            {
                if (enabled.TryGetValue(element, out _))
                    continue;
                enabled.Add(element, null);
                var rendererType = Registrar.Registered.GetHandlerType(element.GetType());
                if (rendererType != null && typeof(IVisualElementRenderer).IsAssignableFrom(rendererType))
                {
                    var ctor = rendererType.GetConstructor(new[] { typeof(Context) });
                    var renderer = (IVisualElementRenderer)(ctor != null ? ctor.Invoke(new object[] { Activity ?? global::Android.App.Application.Context }) : System.Activator.CreateInstance(rendererType));
                    renderers.Add(element, renderer);
                    renderer.SetElement(element);
                }
                else
                    element.FocusChangeRequested += OnFocusChangeRequested;
                element.IsPlatformEnabled = true;
            }
        }

        public IVisualElementRenderer GetRenderer(VisualElement element) => renderers.TryGetValue(element, out var renderer) ? renderer : null;

        /// <summary>The native view standing for the element on screen.</summary>
        public AView GetNativeView(VisualElement element)
        {
            var view = GetRenderer(element)?.View;
            if (view == null && !nativeViews.TryGetValue(element, out view))
                nativeViews.Add(element, view = new AView());
            lock (elementsOfViews)
                elementsOfViews[view] = new WeakReference<VisualElement>(element);
            return view;
        }

        void OnFocusChangeRequested(object sender, VisualElement.FocusRequestArgs e)
        {
            var element = (VisualElement)sender;
            if (e.Focus)
                Focus(element);
            else if (Activity != null && Activity.CurrentFocus == GetNativeView(element))
                Activity.Window.SetFocus(null);
        }

        /// <summary>
        /// The finger touches the element: an element with a renderer handles it (a date picker opens
        /// its dialog); any other gets window focus, and a text input brings up the keyboard.
        /// </summary>
        public void Focus(VisualElement element)
        {
            if (!Looper.MainLooper.IsCurrentThread)
            {
                Looper.MainLooper.Send(() => Focus(element));
                return;
            }
            if (GetRenderer(element) != null)
            {
                element.Focus();
                return;
            }
            var view = GetNativeView(element);
            if (Activity == null)
                return;
            Activity.Window.SetFocus(view);
            if (element is TimePicker time && !Dialogs.Any(d => d.Kind == DialogKind.Time))
                OpenTimeDialog(time);
            if (element is InputView || element.GetType().GetProperty("Text")?.PropertyType == typeof(string) && !(element is Button) && !(element is Label))
                Keyboard?.ShowSoftInput(view);
        }

        /// <summary>
        /// The time dialog Android's TimePicker renderer opens on focus: OK writes its time to the
        /// picker; either button takes the focus away.
        /// </summary>
        void OpenTimeDialog(TimePicker picker)
        {
            PendingDialog dialog = null;
            dialog = new PendingDialog(DialogKind.Time, null, null, new[] { "OK", "Cancel" }, "Cancel", (button, input) =>
            {
                if (button == "OK")
                    ((IElementController)picker).SetValueFromRenderer(TimePicker.TimeProperty, dialog.Time.Value);
                picker.Unfocus();
            }) { Time = picker.Time };
            Open(dialog);
        }

        void OnFocusChanged(AView oldView, AView newView)
        {
            VisualElement Of(AView view)
            {
                lock (elementsOfViews)
                    return view != null && elementsOfViews.TryGetValue(view, out var weak) && weak.TryGetTarget(out var element) ? element : null;
            }

            Of(oldView)?.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
            Of(newView)?.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
        }

        /// <summary>The back key: closes the top dialog, else goes to the activity.</summary>
        public void Back()
        {
            var dialog = Dialogs.LastOrDefault();
            if (dialog != null)
            {
                dialog.Cancel();
                return;
            }
            Looper.MainLooper.Send(() => Activity?.OnBackPressed());
        }
    }
}
