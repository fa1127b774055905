// Stands in for Android.Content.Intent and ActivityFlags (Mono.Android): a request to start a screen,
// carried to the stand-in's activity manager (AndroidStandIn.Device).
using System;
using System.Collections.Generic;
using Android.OS;

namespace Android.Content
{
    /// <summary>
    /// A description of an operation: the screen class to start (or an action with data), with extras and flags.
    /// </summary>
    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";

        public const string ActionDial = "android.intent.action.DIAL";

        public const string ActionMain = "android.intent.action.MAIN";

        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";

        public const string CategoryDefault = "android.intent.category.DEFAULT";

        internal readonly Dictionary<string, object> Extras = new Dictionary<string, object>();

        public Intent()
        {
        }

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public Intent(Context packageContext, Type type)
        {
            ComponentType = type;
        }

        /// <summary>
        /// The activity class this intent names, or null for an action intent.
        /// </summary>
        internal Type ComponentType { get; }

        public string Action { get; set; }

        public Android.Net.Uri Data { get; set; }

        public ActivityFlags Flags { get; private set; }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        public Intent PutExtra(string name, string value)
        {
            Extras[name] = value;
            return this;
        }

        public Intent PutExtra(string name, bool value)
        {
            Extras[name] = value;
            return this;
        }

        public Intent PutExtra(string name, int value)
        {
            Extras[name] = value;
            return this;
        }

        public Intent PutExtra(string name, long value)
        {
            Extras[name] = value;
            return this;
        }

        public Intent PutExtra(string name, IParcelable value)
        {
            Extras[name] = value;
            return this;
        }

        public string GetStringExtra(string name)
        {
            return Extras.TryGetValue(name, out var value) ? value as string : null;
        }

        public bool GetBooleanExtra(string name, bool defaultValue)
        {
            return Extras.TryGetValue(name, out var value) && value is bool b ? b : defaultValue;
        }

        public int GetIntExtra(string name, int defaultValue)
        {
            return Extras.TryGetValue(name, out var value) && value is int i ? i : defaultValue;
        }

        public IParcelable GetParcelableExtra(string name)
        {
            return Extras.TryGetValue(name, out var value) ? value as IParcelable : null;
        }

        public override string ToString()
        {
            return "Intent { " + (ComponentType != null ? "cmp=" + ComponentType.FullName : "act=" + Action + (Data != null ? " dat=" + Data : "")) + " }";
        }
    }

    /// <summary>
    /// Flags that change how a started screen joins the back stack.
    /// </summary>
    [Flags]
    public enum ActivityFlags
    {
        NoAnimation = 0x00010000,
        ClearTask = 0x00008000,
        NewTask = 0x10000000,
        ClearTop = 0x04000000,
        SingleTop = 0x20000000,
        NoHistory = 0x40000000
    }
}
