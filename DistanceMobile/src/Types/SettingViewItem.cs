/*
 * Describes one row of a settings list: its group, title, an optional name, the displayed content,
 * whether it shows a toggle and the toggle's state. Only Content and IsToggled raise change
 * notification through SetField, so only changes to them notify listeners.
 */
using DistanceMobileCore.Types;

namespace DistanceMobile.Types
{
    public class SettingViewItem : ObservableData
    {
        string content;
        bool isToggled;
        string group;
        string title;
        string name;
        bool hasToggle;

        public string Group { get => group; set => group = value; }
        public string Title { get => title; set => title = value; }
        public string Name { get => name; set => name = value; }
        public string Content { get => content; set=>SetField(ref content, value); }
        public bool HasToggle { get => hasToggle; set => hasToggle = value; }
        public bool IsToggled { get => isToggled; set=>SetField(ref isToggled, value); }

        /// <summary>
        /// Assigns through the setters, so Content and IsToggled go through SetField; name defaults
        /// to null and both flags default to false.
        /// </summary>
        public SettingViewItem(string group, string title, string content, string name = null, bool hasToggle = false, bool isToggled = false)
        {
            Group = group;
            Title = title;
            Content = content;
            Name = name;
            HasToggle = hasToggle;
            IsToggled = isToggled;
        }
    }
}
