// Stand-in for Android.Content: Context with its resources and system services, the content
// resolver, dialog buttons, and the Content.PM / Content.Res types MainActivity names.
using System;
using System.Collections.Generic;
using Android.Content.Res;

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public const string InputMethodService = "input_method";

        readonly Resources resources;
        readonly Dictionary<string, Java.Lang.Object> services = new Dictionary<string, Java.Lang.Object>();

        public Context() : this(new Resources(new Configuration()))
        {
        }

        protected Context(Resources resources)
        {
            this.resources = resources;
        }

        public virtual Resources Resources => resources;

        public virtual ContentResolver ContentResolver { get; } = new ContentResolver();

        /// <summary>The device's services by name; each context of an app shares them.</summary>
        public virtual Java.Lang.Object GetSystemService(string name)
        {
            lock (services)
            {
                // Only input_method yields a service in this stub; any other name gives null,
                // unlike Android, which also returns services such as the window or connectivity
                // manager.
                if (!services.TryGetValue(name, out var service) && name == InputMethodService)
                    services[name] = service = new Android.Views.InputMethods.InputMethodManager();
                return service;
            }
        }

        /// <summary>A context like this one whose resources use the given configuration.</summary>
        public virtual Context CreateConfigurationContext(Configuration overrideConfiguration)
        {
            return new Context(new Resources(new Configuration(overrideConfiguration)));
        }
    }

    /// <summary>A context that forwards to the one attached to it, as an Activity does.</summary>
    public class ContextWrapper : Context
    {
        public Context BaseContext { get; private set; }

        protected internal virtual void AttachBaseContext(Context @base)
        {
            BaseContext = @base;
        }

        /// <summary>
        /// With no base attached, these fall back to this object's own members, unlike Android's
        /// ContextWrapper, which fails on a null base.
        /// </summary>
        public override Resources Resources => BaseContext?.Resources ?? base.Resources;

        public override ContentResolver ContentResolver => BaseContext?.ContentResolver ?? base.ContentResolver;

        public override Java.Lang.Object GetSystemService(string name) => BaseContext?.GetSystemService(name) ?? base.GetSystemService(name);
    }

    public class ContentResolver : Java.Lang.Object
    {
    }

    public enum DialogButtonType
    {
        Negative = -2,
        Neutral = -3,
        Positive = -1,
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        public int Which { get; }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 128,
        ScreenLayout = 256,
        UiMode = 512,
        ScreenSize = 1024,
        SmallestScreenSize = 2048,
    }

    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1,
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Portrait = 1,
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0,
    }
}

namespace Android.Content.Res
{
    public class Configuration : Java.Lang.Object
    {
        public Configuration()
        {
            FontScale = 1f;
        }

        public Configuration(Configuration o)
        {
            FontScale = o.FontScale;
        }

        /// <summary>The user's font size setting (1 = normal).</summary>
        public float FontScale { get; set; }
    }

    public class Resources : Java.Lang.Object
    {
        public Resources(Configuration configuration)
        {
            Configuration = configuration;
        }

        public Configuration Configuration { get; }

        /// <summary>The system strings that Android.Resource.String names.</summary>
        public string GetString(int id)
        {
            switch (id)
            {
                case Android.Resource.String.Ok: return "OK";
                case Android.Resource.String.Cancel: return "Cancel";
                // Only OK and Cancel exist here, always in English, unlike Android, which resolves
                // every system string in the current locale.
                default: throw new NotFoundException("String resource ID #0x" + id.ToString("x"));
            }
        }

        public class NotFoundException : Exception
        {
            public NotFoundException(string message) : base(message)
            {
            }
        }
    }
}

namespace Android
{
    public static class Resource
    {
        public static class String
        {
            public const int Cancel = 17039360;
            public const int Ok = 17039370;
        }
    }
}
