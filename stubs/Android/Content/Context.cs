// Stands in for Android.Content.Context (Mono.Android): access to resources, system services, screens
// and settings, all served by the stand-in device (AndroidStandIn.Device).
using System;
using Android.Content.Res;
using AndroidStandIn;

namespace Android.Content
{
    /// <summary>
    /// The environment an app component runs in.
    /// </summary>
    public abstract partial class Context : Java.Lang.Object
    {
        public const string AlarmService = "alarm";

        public const string ClipboardService = "clipboard";

        public const string InputMethodService = "input_method";

        public const string NotificationService = "notification";

        public const string TelephonyService = "phone";

        public virtual Resources Resources => Device.Resources;

        public virtual Context ApplicationContext => Device.Application;

        public virtual string PackageName => Device.PackageName;

        public virtual AssetManager Assets => Device.Assets;

        public ContentResolver ContentResolver => Device.ContentResolver;

        /// <summary>
        /// Starts the screen the intent names, from no screen (a new task).
        /// </summary>
        public virtual void StartActivity(Intent intent)
        {
            Device.StartActivity(intent, null, -1);
        }

        /// <summary>
        /// Returns the device's service by name (ClipboardManager, AlarmManager, NotificationManager,
        /// InputMethodManager), or null for a service the device does not have.
        /// </summary>
        public virtual Java.Lang.Object GetSystemService(string name)
        {
            return Device.GetSystemService(name);
        }

        public string GetString(int resId)
        {
            return Resources.GetString(resId);
        }

        /// <summary>
        /// Returns the named settings store, kept in a file in the device's data folder.
        /// </summary>
        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
        {
            return Device.GetSharedPreferences(name);
        }
    }

    /// <summary>
    /// Who may read a file or settings store the app creates.
    /// </summary>
    public enum FileCreationMode
    {
        Private = 0,
        Append = 32768
    }

    /// <summary>
    /// The device clipboard.
    /// </summary>
    public class ClipboardManager : Java.Lang.Object
    {
        internal ClipboardManager()
        {
        }

        public ClipData PrimaryClip
        {
            get => Device.Clipboard;
            set
            {
                Device.Clipboard = value;
                Device.AddEvent("clipboard: " + value?.Text);
            }
        }
    }

    /// <summary>
    /// A piece of clipboard content: a label and a text.
    /// </summary>
    public class ClipData : Java.Lang.Object
    {
        ClipData(string label, string text)
        {
            Label = label;
            Text = text;
        }

        internal string Label { get; }

        internal string Text { get; }

        public static ClipData NewPlainText(string label, string text)
        {
            return new ClipData(label, text);
        }

        public override string ToString()
        {
            return Text;
        }
    }

    /// <summary>
    /// The scheme of URIs that name a resource of a package (android.resource://pkg/id).
    /// </summary>
    public class ContentResolver : Java.Lang.Object
    {
        internal ContentResolver()
        {
        }

        public const string SchemeAndroidResource = "android.resource";
    }

    /// <summary>
    /// Memory trim levels passed to OnTrimMemory.
    /// </summary>
    public enum TrimMemory
    {
        Complete = 80,
        Moderate = 60,
        Background = 40,
        UiHidden = 20,
        RunningCritical = 15,
        RunningLow = 10,
        RunningModerate = 5
    }

    /// <summary>
    /// Receives broadcast intents.
    /// </summary>
    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    /// <summary>
    /// Declares which intents a component answers (read from the manifest on Android; kept as data here).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        public string[] Actions { get; }

        public string[] Categories { get; set; }

        public string DataScheme { get; set; }

        public string DataHost { get; set; }

        public string DataPath { get; set; }
    }
}
