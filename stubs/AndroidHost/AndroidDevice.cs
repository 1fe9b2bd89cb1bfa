// The device: stands in for an Android phone with the app installed. It launches the app as Android
// does (the activity marked MainLauncher = true gets AttachBaseContext, OnCreate and OnResume on the
// main thread), then acts as screen and finger: it shows the current page (with its title view),
// taps, types, picks list items, selects tabs by index, drags list rows, answers dialogs and presses
// back. None of the app's logic is here; each action goes through the element's own entry point
// (Button click, tap gesture, list row tap, entry completed, the DevExpress controls' device entry
// points, the date and time dialogs). An open DXPopup, like an open dialog, waits for the user.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using XApplication = Xamarin.Forms.Application;

namespace AndroidHost
{
    public sealed class AndroidDevice : IDisposable
    {
        static readonly TimeSpan DefaultTimeout = TimeSpan.FromSeconds(20);
        readonly List<string> log = new List<string>();
        readonly List<Action> unsubscribe = new List<Action>();
        volatile bool popupOpen;

        AndroidDevice()
        {
        }

        public Activity Activity { get; private set; }

        public Screen Screen => Screen.Current;

        public Looper MainThread => Looper.MainLooper;

        /// <summary>The innermost page on screen.</summary>
        public Page CurrentPage => Screen.CurrentPage;

        public IReadOnlyList<PendingDialog> Dialogs => Screen.Dialogs;

        public bool KeyboardShown => Screen.KeyboardShown;

        /// <summary>What the device has reported so far (dialogs, toasts, shared text, opened URLs, crashes).</summary>
        public IReadOnlyList<string> Log
        {
            get
            {
                lock (log)
                    return log.ToList();
            }
        }

        /// <summary>Each report as it happens.</summary>
        public event Action<string> Reported;

        /// <summary>Swipes each toast away as soon as it is shown, so the app need not wait for it.</summary>
        public bool DismissToasts { get; set; } = true;

        /// <summary>
        /// Starts the installed app: the launcher activity of the app assemblies beside this one, on a
        /// device whose font size setting is <paramref name="fontScale"/>.
        /// </summary>
        public static AndroidDevice Launch(float fontScale = 1f)
        {
            var device = new AndroidDevice();
            device.Subscribe();
            var context = new Context();
            context.Resources.Configuration.FontScale = fontScale;
            var launcher = FindLauncherActivity();
            device.Activity = Looper.MainLooper.Send(() => ActivityThread.Launch(launcher, context));
            device.WaitIdle();
            return device;
        }

        /// <summary>The activity with [Activity(MainLauncher = true)] in the app's assemblies.</summary>
        public static Type FindLauncherActivity()
        {
            var folder = AppContext.BaseDirectory;
            var found = new List<Type>();
            foreach (var path in Directory.GetFiles(folder, "*.dll"))
            {
                Assembly assembly;
                try
                {
                    var name = AssemblyName.GetAssemblyName(path);
                    if (name.Name == "Mono.Android" || name.Name.StartsWith("System.") || name.Name.StartsWith("Microsoft."))
                        continue;
                    assembly = Assembly.Load(name);
                    if (!assembly.GetReferencedAssemblies().Any(r => r.Name == "Mono.Android"))
                        continue;
                }
                catch (Exception e) when (e is BadImageFormatException || e is FileLoadException || e is FileNotFoundException)
                {
                    continue;
                }
                Type[] types;
                try { types = assembly.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                found.AddRange(types.Where(t => typeof(Activity).IsAssignableFrom(t) && t.GetCustomAttribute<ActivityAttribute>(false)?.MainLauncher == true));
            }
            // Unlike this search, Android allows more than one activity with MainLauncher = true,
            // and each gets its own launcher icon; here that case throws.
            if (found.Count != 1)
                throw new InvalidOperationException(found.Count == 0 ? "No activity has MainLauncher = true." : "More than one launcher activity: " + string.Join(", ", found));
            return found[0];
        }

        void Subscribe()
        {
            Action<PendingDialog> dialog = d => Report("dialog " + d);
            Screen.DialogOpened += dialog;
            unsubscribe.Add(() => Screen.DialogOpened -= dialog);
            Action<Uri> uri = u => Report("opened " + u);
            Screen.UriOpened += uri;
            unsubscribe.Add(() => Screen.UriOpened -= uri);
            Action<Exception> crash = e => Report("app crashed: " + e.GetType().Name + ": " + e.Message);
            Screen.Crashed += crash;
            unsubscribe.Add(() => Screen.Crashed -= crash);
            Action<string> toast = t =>
            {
                Report("toast " + t);
                if (DismissToasts)
                    Xamarin.CommunityToolkit.Extensions.Toast.Dismiss();
            };
            Xamarin.CommunityToolkit.Extensions.Toast.Shown += toast;
            unsubscribe.Add(() => Xamarin.CommunityToolkit.Extensions.Toast.Shown -= toast);
            EventHandler<Xamarin.Essentials.ShareTextRequest> share = (s, r) => Report($"shared title=\"{r.Title}\" uri=\"{r.Uri}\" text:\n{r.Text}");
            Xamarin.Essentials.Share.Requested += share;
            unsubscribe.Add(() => Xamarin.Essentials.Share.Requested -= share);
            EventHandler<Uri> browser = (s, u) => Report("opened " + u);
            Xamarin.Essentials.Browser.Opened += browser;
            unsubscribe.Add(() => Xamarin.Essentials.Browser.Opened -= browser);
            // After each piece of main-thread work: is a popup open on screen (waiting for the user)?
            Action popups = () => popupOpen = VisibleElements().OfType<DevExpress.XamarinForms.Popup.DXPopup>().Any(p => p.IsOpen);
            MainThread.AfterWork += popups;
            unsubscribe.Add(() => MainThread.AfterWork -= popups);
        }

        void Report(string line)
        {
            lock (log)
                log.Add(line);
            Reported?.Invoke(line);
        }

        public void Dispose()
        {
            foreach (var action in unsubscribe)
                action();
            unsubscribe.Clear();
        }

        /// <summary>Waits until the app has done what it can without the user (an open dialog or popup awaits the user).</summary>
        public bool WaitIdle(TimeSpan? timeout = null) => MainThread.WaitIdle(timeout ?? DefaultTimeout, () => Dialogs.Count > 0 || popupOpen);

        /// <summary>Waits until the condition (checked on the main thread) holds.</summary>
        public bool WaitFor(Func<bool> condition, TimeSpan? timeout = null)
        {
            var end = DateTime.UtcNow + (timeout ?? DefaultTimeout);
            while (DateTime.UtcNow < end)
            {
                if (MainThread.Send(condition))
                    return true;
                System.Threading.Thread.Sleep(20);
            }
            return false;
        }

        T OnMain<T>(Func<T> func)
        {
            var result = MainThread.Send(func);
            WaitIdle();
            return result;
        }

        void OnMain(Action action) => OnMain(() => { action(); return true; });

        // ---- the screen ----

        /// <summary>The current page as text: its elements' types, names and texts, then dialogs.</summary>
        public string Show() => MainThread.Send(() =>
        {
            var text = new StringBuilder();
            var page = CurrentPage;
            if (page == null)
                return "(no page)";
            foreach (var container in Screen.ShownPages)
            {
                if (container is TabbedPage tabs)
                    text.AppendLine("tabs: " + string.Join(" ", tabs.Children.Select((c, i) => (c == tabs.CurrentPage ? "*[" : "[") + (i + " " + c.Title).Trim() + "]")));
                if (container.ToolbarItems.Count > 0)
                    text.AppendLine("toolbar: " + string.Join(" ", container.ToolbarItems.Select(t => "[" + t.Text + "]")));
            }
            var names = Names(page);
            void Walk(Element element, int depth)
            {
                if (element is VisualElement visual && !visual.IsVisible)
                    return;
                var line = Describe(element, names);
                if (line != null)
                {
                    text.Append(' ', 2 * depth).AppendLine(line);
                    depth++;
                }
                foreach (var child in ((IElementController)element).LogicalChildren)
                    Walk(child, depth);
            }
            var titleView = TitleViewOf(page);
            if (titleView != null)
            {
                text.AppendLine("title view:");
                Walk(titleView, 1);
            }
            text.AppendLine($"== {page.GetType().Name} \"{page.Title}\" ==");
            if (page is ContentPage content && content.Content != null)
                Walk(content.Content, 1);
            else
                foreach (var child in ((IElementController)page).LogicalChildren)
                    Walk(child, 1);
            foreach (var dialog in Dialogs)
                text.AppendLine("dialog " + dialog);
            if (KeyboardShown)
                text.AppendLine("(keyboard shown)");
            return text.ToString().TrimEnd();
        });

        /// <summary>The page's NavigationPage.TitleView, when a navigation bar shows it.</summary>
        static View TitleViewOf(Page page) =>
            page.Parent is NavigationPage && NavigationPage.GetHasNavigationBar(page) ? NavigationPage.GetTitleView(page) : null;

        /// <summary>Field names of elements, from the page and the app's own controls on it (x:Name fields).</summary>
        static Dictionary<Element, string> Names(Page page)
        {
            var names = new Dictionary<Element, string>();
            var core = typeof(Element).Assembly;
            var owners = new Element[] { page }.Concat(((IElementController)page).Descendants());
            if (TitleViewOf(page) is View titleView)
                owners = owners.Concat(new Element[] { titleView }).Concat(((IElementController)titleView).Descendants());
            foreach (var owner in owners)
            {
                for (var type = owner.GetType(); type != null && type.Assembly != core; type = type.BaseType)
                {
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!typeof(Element).IsAssignableFrom(field.FieldType) || !(field.GetValue(owner) is Element element) || element == owner || names.ContainsKey(element))
                            continue;
                        var name = field.Name.StartsWith("<") ? field.Name.Substring(1, field.Name.IndexOf('>') - 1) : field.Name;
                        names[element] = name;
                    }
                }
            }
            return names;
        }

        static string NameOf(Element element, Dictionary<Element, string> names)
        {
            if (!string.IsNullOrEmpty(element.AutomationId))
                return element.AutomationId;
            if (names.TryGetValue(element, out var name))
                return name;
            return string.IsNullOrEmpty(element.StyleId) ? null : element.StyleId;
        }

        /// <summary>What the screen shows of an element, or null for a plain layout.</summary>
        static string Describe(Element element, Dictionary<Element, string> names)
        {
            var name = NameOf(element, names);
            var text = TextOf(element);
            var tappable = element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any();
            var interesting = name != null || text != null || tappable || element is Button || element is ImageButton || element is InputView || element is Picker
                || element is DatePicker || element is TimePicker || element is Switch || element is CheckBox || element is RadioButton || element is ItemsView<Cell> || element is ItemsView || element is WebView
                || element.GetType().Assembly != typeof(Element).Assembly && !(element is Layout);
            if (!interesting)
                return null;
            var line = new StringBuilder(element.GetType().Name);
            if (name != null)
                line.Append(" #").Append(name);
            if (text != null)
                line.Append(" \"").Append(text.Replace("\n", "\\n")).Append('"');
            var image = ImageOf(element);
            if (image != null)
                line.Append(" image=").Append(image);
            var placeholder = PlaceholderOf(element);
            if (!string.IsNullOrEmpty(placeholder))
                line.Append(" placeholder=\"").Append(placeholder).Append('"');
            if (element is VisualElement visual && !visual.IsEnabled)
                line.Append(" (disabled)");
            if (element is VisualElement focused && focused.IsFocused)
                line.Append(" (focused)");
            if (element is RadioButton radio && radio.IsChecked)
                line.Append(" (checked)");
            if (tappable)
                line.Append(" (tappable)");
            if (element is WebView web && web.Source is UrlWebViewSource url)
                line.Append(" url=").Append(url.Url);
            var items = ItemTexts(element);
            if (items != null)
                for (var i = 0; i < items.Count; i++)
                    line.Append("\n").Append(' ', 4).Append('[').Append(i).Append("] ").Append(items[i]);
            if (element is Xamarin.Forms.GoogleMaps.Map map)
                line.Append("\n").Append(' ', 4).Append($"{map.Polylines.Count} polylines, {map.Polygons.Count} polygons, {map.Circles.Count} circles");
            return line.ToString();
        }

        static string TextOf(Element element)
        {
            switch (element)
            {
                case Label label: return label.Text ?? label.FormattedText?.ToString();
                case Button button: return button.Text;
                case Entry entry when entry.IsPassword: return new string('•', entry.Text?.Length ?? 0);
                case InputView input: return input.Text;
                case DatePicker date: return date.Date.ToString("yyyy-MM-dd");
                case TimePicker time: return time.Time.ToString(@"hh\:mm");
                case Picker picker: return picker.SelectedItem?.ToString();
                case Switch toggle: return toggle.IsToggled ? "on" : "off";
                case CheckBox check: return check.IsChecked ? "checked" : "unchecked";
                case RadioButton radio: return radio.Content is View ? null : radio.Content?.ToString();
            }
            foreach (var property in new[] { "Text", "Value", "IsChecked", "Label" })
            {
                var info = element.GetType().GetProperty(property, BindingFlags.Public | BindingFlags.Instance);
                if (info != null && info.GetIndexParameters().Length == 0 && info.DeclaringType.Assembly != typeof(Element).Assembly)
                {
                    var value = info.GetValue(element);
                    if (value != null && (value is string || value.GetType().IsValueType))
                        return value.ToString();
                }
            }
            return null;
        }

        /// <summary>The rows of a list the screen draws from ItemsSource (XF lists and pickers).</summary>
        static List<string> ItemTexts(Element element)
        {
            switch (element)
            {
                case ListView list:
                    return Enumerable.Range(0, list.TemplatedItems.Count).Select(i => CellText(list.TemplatedItems[i])).ToList();
                case Picker picker:
                    return picker.Items.ToList();
                case CollectionView collection:
                    return (collection.ItemsSource as IEnumerable)?.Cast<object>().Select(item => ItemText(collection.ItemTemplate, item)).ToList();
                case Xamarin.Forms.GoogleMaps.Map map:
                    return map.Pins.Select(p => "pin " + p.Label).ToList();
            }
            return null;
        }

        static string CellText(Cell cell)
        {
            switch (cell)
            {
                case TextCell text: return (text.Text + " " + text.Detail).Trim();
                case ViewCell view: return ViewText(view.View);
                default: return cell?.BindingContext?.ToString();
            }
        }

        static string ItemText(DataTemplate template, object item)
        {
            if (template is DataTemplateSelector selector)
                template = selector.SelectTemplate(item, null);
            if (template?.CreateContent() is View view)
            {
                view.BindingContext = item;
                return ViewText(view);
            }
            return item?.ToString();
        }

        static string ViewText(Element view)
        {
            if (view == null)
                return "";
            var texts = new Element[] { view }.Concat(((IElementController)view).Descendants())
                .Where(e => !(e is VisualElement v) || v.IsVisible).Select(TextOf).Where(t => !string.IsNullOrEmpty(t));
            return string.Join(" | ", texts);
        }

        // ---- finding ----

        /// <summary>Visible elements of the current page (its title view first), in screen order.</summary>
        IEnumerable<Element> VisibleElements()
        {
            var page = CurrentPage;
            if (page == null)
                yield break;
            var stack = new Stack<Element>();
            stack.Push(page);
            if (TitleViewOf(page) is View titleView)
                stack.Push(titleView);
            while (stack.Count > 0)
            {
                var element = stack.Pop();
                if (element is VisualElement visual && !visual.IsVisible)
                    continue;
                yield return element;
                var children = ((IElementController)element).LogicalChildren;
                for (var i = children.Count - 1; i >= 0; i--)
                    stack.Push(children[i]);
            }
        }

        /// <summary>The visible element with this name (x:Name, AutomationId, StyleId), else this text.</summary>
        public Element Find(string nameOrText) => MainThread.Send(() => FindOnMain(nameOrText));

        Element FindOnMain(string query)
        {
            var page = CurrentPage;
            var names = page != null ? Names(page) : new Dictionary<Element, string>();
            var elements = VisibleElements().ToList();
            return elements.FirstOrDefault(e => string.Equals(NameOf(e, names), query, StringComparison.OrdinalIgnoreCase))
                ?? elements.FirstOrDefault(e => string.Equals(TextOf(e)?.Trim(), query.Trim(), StringComparison.OrdinalIgnoreCase))
                ?? elements.FirstOrDefault(e => string.Equals(PlaceholderOf(e), query, StringComparison.OrdinalIgnoreCase))
                ?? elements.FirstOrDefault(e => string.Equals(ImageOf(e), query, StringComparison.OrdinalIgnoreCase))
                ?? elements.FirstOrDefault(e => TextOf(e)?.IndexOf(query, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        static string PlaceholderOf(Element element) =>
            element is InputView input ? input.Placeholder : element.GetType().GetProperty("PlaceholderText")?.GetValue(element) as string;

        /// <summary>The image file an image button draws (how a person tells icon buttons apart).</summary>
        static string ImageOf(Element element) => (element as ImageButton)?.Source is FileImageSource file ? file.File : null;

        Element Require(string query) => FindOnMain(query) ?? throw new DeviceException($"Nothing on screen is named or reads \"{query}\".");

        static MethodInfo EntryPoint(object target, string name, params Type[] parameters) =>
            target.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.Instance, null, parameters, null);

        // ---- the finger ----

        /// <summary>
        /// Taps what is named or reads this: a button, a tab, a toolbar item, or the nearest element
        /// (itself or a parent) that takes taps — a tap gesture, a list row, a check box, a picker or
        /// an input (which gets focus).
        /// </summary>
        public void Tap(string nameOrText) => OnMain(() =>
        {
            foreach (var container in Screen.ShownPages)
            {
                if (container is TabbedPage tabs)
                {
                    var tab = tabs.Children.FirstOrDefault(c => string.Equals(c.Title, nameOrText, StringComparison.OrdinalIgnoreCase));
                    if (tab != null)
                    {
                        tabs.CurrentPage = tab;
                        return;
                    }
                }
                var item = container.ToolbarItems.FirstOrDefault(t => string.Equals(t.Text, nameOrText, StringComparison.OrdinalIgnoreCase));
                if (item != null)
                {
                    ((IMenuItemController)item).Activate();
                    return;
                }
            }
            var (map, pin) = FindPin(nameOrText);
            if (pin != null)
            {
                map.SendPinClicked(pin);
                return;
            }
            TapElement(Require(nameOrText));
        });

        /// <summary>The pin with this label that a finger hits: the topmost, which is the one added last.</summary>
        (Xamarin.Forms.GoogleMaps.Map, Xamarin.Forms.GoogleMaps.Pin) FindPin(string label)
        {
            foreach (var map in VisibleElements().OfType<Xamarin.Forms.GoogleMaps.Map>())
            {
                var pin = map.Pins.LastOrDefault(p => string.Equals(p.Label, label, StringComparison.OrdinalIgnoreCase));
                if (pin != null)
                    return (map, pin);
            }
            return (null, null);
        }

        /// <summary>Taps the info window of the map pin with this label (the topmost one).</summary>
        public void Info(string label) => OnMain(() =>
        {
            var (map, pin) = FindPin(label);
            if (pin == null)
                throw new DeviceException($"No map pin on screen is labelled \"{label}\".");
            map.SendInfoWindowClicked(pin);
        });

        void TapElement(Element target)
        {
            Element child = null;
            for (var element = target; element != null && !(element is Page); child = element, element = element.Parent)
            {
                switch (element)
                {
                    case IButtonController button when element is VisualElement b && b.IsEnabled:
                        button.SendPressed();
                        button.SendReleased();
                        button.SendClicked();
                        return;
                    // A switch or check box flips here even when it is disabled; on Android a
                    // disabled one ignores the touch.
                    case Switch toggle:
                        toggle.IsToggled = !toggle.IsToggled;
                        return;
                    case CheckBox check:
                        check.IsChecked = !check.IsChecked;
                        return;
                    case RadioButton radio when radio.IsEnabled:
                        radio.IsChecked = true;
                        return;
                    case InputView _:
                    case Picker _:
                    case DatePicker _:
                    case TimePicker _:
                        Screen.Focus((VisualElement)element);
                        return;
                }
                if (element is View view)
                {
                    var taps = view.GestureRecognizers.OfType<TapGestureRecognizer>().Where(t => t.NumberOfTapsRequired == 1).ToList();
                    if (taps.Count > 0)
                    {
                        foreach (var tap in taps)
                            tap.SendTapped(view);
                        return;
                    }
                }
                if (child is View row && EntryPoint(element, "TapItem", typeof(int)) is MethodInfo tapItem && element.GetType().GetProperty("ItemViews")?.GetValue(element) is IList rows && rows.Contains(row))
                {
                    tapItem.Invoke(element, new object[] { rows.IndexOf(row) });
                    return;
                }
                if (EntryPoint(element, "Toggle") is MethodInfo toggleEntry)
                {
                    toggleEntry.Invoke(element, null);
                    return;
                }
                if (EntryPoint(element, "EnterText", typeof(string)) != null)
                {
                    Screen.Focus((VisualElement)element);
                    return;
                }
            }
            // A tap on an element that takes no taps throws here, while on a device such a tap
            // does nothing.
            throw new DeviceException($"{target.GetType().Name} \"{TextOf(target)}\" does not take taps.");
        }

        /// <summary>Focuses the input (the keyboard comes up) and types the text in place of its contents.</summary>
        public void Type(string name, string text) => OnMain(() =>
        {
            var element = Require(name);
            if (!(element is VisualElement visual))
                throw new DeviceException($"\"{name}\" is not an input.");
            Screen.Focus(visual);
            // An InputView's text is replaced in one assignment, so TextChanged fires once, where
            // typing on a device changes the text once per character.
            if (EntryPoint(element, "EnterText", typeof(string)) is MethodInfo enterText)
                enterText.Invoke(element, new object[] { text });
            else if (element is InputView input)
                input.Text = text;
            else
                throw new DeviceException($"{element.GetType().Name} \"{name}\" does not take text.");
        });

        /// <summary>Presses the keyboard's return key in the input (its Completed event).</summary>
        public void Enter(string name) => OnMain(() =>
        {
            var element = Require(name);
            switch (element)
            {
                case Entry entry:
                    entry.SendCompleted();
                    return;
                case SearchBar search:
                    ((ISearchBarController)search).OnSearchButtonPressed();
                    return;
            }
            if (EntryPoint(element, "SendCompleted") is MethodInfo completed)
                completed.Invoke(element, null);
            else
                throw new DeviceException($"{element.GetType().Name} \"{name}\" has no return key.");
        });

        /// <summary>Picks a row of a list, a picker's item or a tab header, by index or by its text.</summary>
        public void Pick(string name, string item) => OnMain(() =>
        {
            var element = Require(name);
            int Index(IList<string> texts)
            {
                if (int.TryParse(item, out var index) && index >= 0 && index < texts.Count)
                    return index;
                index = texts.ToList().FindIndex(t => string.Equals(t, item, StringComparison.OrdinalIgnoreCase));
                if (index < 0)
                    index = texts.ToList().FindIndex(t => t?.IndexOf(item, StringComparison.OrdinalIgnoreCase) >= 0);
                return index >= 0 ? index : throw new DeviceException($"\"{name}\" has no item \"{item}\".");
            }

            switch (element)
            {
                case ListView list:
                    var cells = Enumerable.Range(0, list.TemplatedItems.Count).Select(i => CellText(list.TemplatedItems[i])).ToList();
                    var row = Index(cells);
                    list.NotifyRowTapped(row, list.TemplatedItems[row]);
                    return;
                case Picker picker:
                    // The item is chosen without the list dialog that a tap on an Android picker
                    // opens.
                    picker.SelectedIndex = Index(picker.Items);
                    return;
                case CollectionView collection:
                    var items = (collection.ItemsSource as IEnumerable)?.Cast<object>().ToList() ?? new List<object>();
                    collection.SelectedItem = items[Index(items.Select(i => ItemText(collection.ItemTemplate, i)).ToList())];
                    return;
            }
            if (EntryPoint(element, "TapItem", typeof(int)) is MethodInfo tapItem && element.GetType().GetProperty("ItemViews")?.GetValue(element) is IEnumerable views)
                tapItem.Invoke(element, new object[] { Index(views.Cast<Element>().Select(ViewText).ToList()) });
            else if (EntryPoint(element, "SelectItem", typeof(int)) is MethodInfo selectItem && element.GetType().GetProperty("ItemsSource")?.GetValue(element) is IEnumerable source)
                selectItem.Invoke(element, new object[] { Index(source.Cast<object>().Select(o => o?.ToString()).ToList()) });
            else if (EntryPoint(element, "TapItemHeader", typeof(int)) is MethodInfo header && element is MultiPage<Page> tabs)
                header.Invoke(element, new object[] { Index(tabs.Children.Select(c => c.Title).ToList()) });
            else
                throw new DeviceException($"{element.GetType().Name} \"{name}\" has no items to pick.");
        });

        /// <summary>Selects the tab at this index (from 0) of the innermost tabbed page, as a tap on its tab would.</summary>
        public void SelectTab(int index) => OnMain(() =>
        {
            var tabs = Screen.ShownPages.OfType<TabbedPage>().LastOrDefault() ?? throw new DeviceException("No tabs are on screen.");
            if (index < 0 || index >= tabs.Children.Count)
                throw new DeviceException($"There is no tab {index}; the tabs are 0 to {tabs.Children.Count - 1}.");
            tabs.CurrentPage = tabs.Children[index];
        });

        /// <summary>
        /// Holds row <paramref name="from"/> of the list that is named or reads this (or holds it) and
        /// drops it on row <paramref name="to"/>, through the list's DragDropItem entry point.
        /// </summary>
        public void Drag(string name, int from, int to) => OnMain(() =>
        {
            for (var element = Require(name); element != null; element = element.Parent)
            {
                if (!(EntryPoint(element, "DragDropItem", typeof(int), typeof(int)) is MethodInfo dragDrop))
                    continue;
                var count = (element.GetType().GetProperty("Items")?.GetValue(element) as IEnumerable)?.Cast<object>().Count() ?? 0;
                if (from < 0 || to < 0 || from >= count || to >= count)
                    throw new DeviceException($"\"{name}\" has no row {from} or {to}.");
                if (!(bool)dragDrop.Invoke(element, new object[] { from, to }))
                    throw new DeviceException("The row did not move (the list does not let it).");
                return;
            }
            throw new DeviceException($"\"{name}\" is not in a list whose rows can be dragged.");
        });

        /// <summary>Presses a button of the open dialog (the newest); a prompt takes its input with it.</summary>
        public void Answer(string button, string input = null)
        {
            var dialog = Dialogs.LastOrDefault() ?? throw new DeviceException("No dialog is open.");
            try
            {
                dialog.Answer(button, input);
            }
            catch (ArgumentException e)
            {
                throw new DeviceException(e.Message);
            }
            WaitIdle();
        }

        /// <summary>Turns the open date dialog's wheels to the date (then Answer presses OK or Cancel).</summary>
        public void SetDate(DateTime date)
        {
            var dialog = Dialogs.LastOrDefault(d => d.Kind == DialogKind.Date) ?? throw new DeviceException("No date dialog is open.");
            MainThread.Send(() => dialog.DateDialog.DatePicker.UpdateDate(date.Year, date.Month - 1, date.Day));
        }

        /// <summary>Turns the open time dialog's wheels to the time (then Answer presses OK or Cancel).</summary>
        public void SetTime(TimeSpan time)
        {
            var dialog = Dialogs.LastOrDefault(d => d.Kind == DialogKind.Time) ?? throw new DeviceException("No time dialog is open.");
            if (time < TimeSpan.Zero || time >= TimeSpan.FromDays(1))
                throw new DeviceException("The wheels show 00:00 to 23:59.");
            MainThread.Send(() => dialog.Time = time);
        }

        /// <summary>The back key: closes the open dialog, else goes back a page (or leaves the app).</summary>
        public void Back()
        {
            Screen.Back();
            WaitIdle();
        }
    }

    public sealed class DeviceException : Exception
    {
        public DeviceException(string message) : base(message)
        {
        }
    }
}
