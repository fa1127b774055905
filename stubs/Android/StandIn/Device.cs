// Part of the Android stand-in (no Android counterpart): the device side that the host program and the
// tests use, in a namespace the app never imports. It boots the app's resources and Application, plays
// Android's activity manager (back stack, lifecycle, results), keeps dialogs, toasts, notifications and
// settings, prints the screen as text and delivers the user's taps and typing on the UI thread.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

namespace AndroidStandIn
{
    /// <summary>
    /// The stand-in phone.
    /// </summary>
    public static partial class Device
    {
        static readonly List<Activity> Stack = new List<Activity>();
        static readonly List<Dialog> OpenDialogs = new List<Dialog>();
        static readonly List<string> EventLog = new List<string>();
        static readonly ConcurrentDictionary<string, SharedPreferencesFile> Preferences = new ConcurrentDictionary<string, SharedPreferencesFile>();
        static readonly object Lock = new object();
        static int _eventMark;

        /// <summary>
        /// Thread-pool workers that were already blocked before the app started (a test runner's
        /// own channels, say); idle detection does not wait for them.
        /// </summary>
        static int _backgroundWorkers;
        static Dictionary<string, Java.Lang.Object> _services;

        internal static UiLoop Loop { get; } = new UiLoop();

        internal static ResourceTable Table { get; private set; }

        internal static Resources Resources { get; private set; }

        internal static AssetManager Assets { get; private set; }

        internal static IBinder WindowToken { get; } = new Token();

        internal static ClipData Clipboard { get; set; }

        internal static ContentResolver ContentResolver { get; } = new ContentResolver();

        internal static Dictionary<string, NotificationChannel> NotificationChannels { get; } = new Dictionary<string, NotificationChannel>();

        /// <summary>
        /// The app's assembly (the one holding its Resource class).
        /// </summary>
        public static Assembly AppAssembly { get; private set; }

        public static string PackageName { get; private set; }

        /// <summary>
        /// The folder of the app's private data (settings files).
        /// </summary>
        public static string DataDirectory { get; private set; }

        /// <summary>
        /// The running app's Application object, created by Boot.
        /// </summary>
        public static Application Application { get; private set; }

        /// <summary>
        /// The screen on top of the back stack, or null when the app shows none.
        /// </summary>
        public static Activity TopActivity
        {
            get
            {
                lock (Lock)
                {
                    return Stack.LastOrDefault();
                }
            }
        }

        /// <summary>
        /// The back stack, bottom first.
        /// </summary>
        public static IReadOnlyList<Activity> Activities
        {
            get
            {
                lock (Lock)
                {
                    return Stack.ToList();
                }
            }
        }

        /// <summary>
        /// Open dialogs, the topmost last.
        /// </summary>
        public static IReadOnlyList<Dialog> Dialogs
        {
            get
            {
                lock (Lock)
                {
                    return OpenDialogs.ToList();
                }
            }
        }

        /// <summary>
        /// Boots the phone for the app: reads the id names of its generated Resource class (nested Id,
        /// Layout, String, ... classes of const ints) and the res folder (resDirectory: values*/, layout/,
        /// ...; AndroidManifest.xml beside it gives the package name), keeps settings in dataDirectory, and
        /// creates the app's Application subclass (if any) and runs its OnCreate on the UI thread.
        /// A second Boot closes the running app first.
        /// </summary>
        public static void Boot(Type resourceClass, string resDirectory, string dataDirectory)
        {
            Loop.Invoke(() =>
            {
                foreach (var activity in Activities.Reverse())
                {
                    Destroy(activity);
                }

                lock (Lock)
                {
                    Stack.Clear();
                    OpenDialogs.Clear();
                    EventLog.Clear();
                    _eventMark = 0;
                }

                Preferences.Clear();
                NotificationChannels.Clear();
                PostedNotifications.Clear();
                OtherAppIntents.Clear();
                Clipboard = null;
                // The phone's locale is en_US; .NET on Android takes its culture from it when the app starts.
                var culture = new CultureInfo("en-US");
                CultureInfo.DefaultThreadCurrentCulture = culture;
                CultureInfo.DefaultThreadCurrentUICulture = culture;
                CultureInfo.CurrentCulture = culture;
                CultureInfo.CurrentUICulture = culture;
                Java.Util.Locale.Default = new Java.Util.Locale("en", "US");
                AppAssembly = resourceClass.Assembly;
                Inflater.Reset();
                Table = new ResourceTable(resourceClass, resDirectory);
                Resources = new Resources(Table);
                var projectDirectory = Path.GetDirectoryName(Path.GetFullPath(resDirectory).TrimEnd(Path.DirectorySeparatorChar));
                var manifest = Path.Combine(projectDirectory, "AndroidManifest.xml");
                PackageName = (File.Exists(manifest) ? (string)XDocument.Load(manifest).Root.Attribute("package") : null)
                    ?? resourceClass.Namespace?.ToLowerInvariant() ?? "app";
                var assets = new[] { Path.Combine(projectDirectory, "assets"), Path.Combine(Path.GetDirectoryName(projectDirectory), "Assets") };
                Assets = new AssetManager(assets.FirstOrDefault(Directory.Exists) ?? assets[0]);
                DataDirectory = Path.GetFullPath(dataDirectory);
                Directory.CreateDirectory(DataDirectory);
                _services = new Dictionary<string, Java.Lang.Object>
                {
                    [Context.ClipboardService] = new ClipboardManager(),
                    [Context.AlarmService] = new AlarmManager(),
                    [Context.NotificationService] = new NotificationManager(),
                    [Context.InputMethodService] = new InputMethodManager()
                };
                var applicationType = AppAssembly.GetTypes().FirstOrDefault(t => t.IsSubclassOf(typeof(Application)) && !t.IsAbstract);
                if (applicationType == null)
                {
                    Application = new Application();
                }
                else
                {
                    var handleCtor = applicationType.GetConstructor(new[] { typeof(IntPtr), typeof(Android.Runtime.JniHandleOwnership) });
                    Application = handleCtor != null
                        ? (Application)handleCtor.Invoke(new object[] { IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer })
                        : (Application)Activator.CreateInstance(applicationType);
                }

                Guard(Application.OnCreate, applicationType?.Name + ".OnCreate");
            });
        }

        /// <summary>
        /// Starts the app's launcher screen (the activity marked [Activity(MainLauncher = true)]), as the
        /// home screen's icon does, and returns its class.
        /// </summary>
        public static Type StartLauncher()
        {
            NetworkActivity.Start();
            ThreadPool.GetMaxThreads(out var maxWorkers, out _);
            ThreadPool.GetAvailableThreads(out var freeWorkers, out _);
            _backgroundWorkers = Math.Max(0, maxWorkers - freeWorkers - (Thread.CurrentThread.IsThreadPoolThread ? 1 : 0));
            var launcher = AppAssembly.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)
                ?? throw new InvalidOperationException("The app has no [Activity(MainLauncher = true)].");
            var intent = new Intent(Application, launcher) { Action = Intent.ActionMain };
            intent.AddFlags(ActivityFlags.NewTask);
            StartActivity(intent, null, -1);
            return launcher;
        }

        /// <summary>
        /// Runs the UI thread until it is idle: no work queued or running on it, none on the thread
        /// pool and no HTTP request in flight for a short quiet spell (150 ms); while an async handler of the app is unfinished the spell
        /// is 1 s, so a handler that waits for the user (a scan, a dialog) counts as idle. Returns false
        /// when the timeout (default 15 s) passes first.
        /// </summary>
        public static bool RunUntilIdle(TimeSpan? timeout = null)
        {
            var deadline = DateTime.UtcNow + (timeout ?? TimeSpan.FromSeconds(15));
            var ownThread = Thread.CurrentThread.IsThreadPoolThread ? 1 : 0;
            var quietSince = DateTime.UtcNow;
            while (DateTime.UtcNow < deadline)
            {
                ThreadPool.GetMaxThreads(out var maxWorkers, out _);
                ThreadPool.GetAvailableThreads(out var freeWorkers, out _);
                var busyWorkers = maxWorkers - freeWorkers - ownThread - _backgroundWorkers;
                var busy = Loop.Pending > 0 || busyWorkers > 0 || ThreadPool.PendingWorkItemCount > 0 || NetworkActivity.InFlight > 0;
                var quiet = TimeSpan.FromMilliseconds(Loop.AsyncOperations > 0 ? 1000 : 150);
                if (busy)
                {
                    quietSince = DateTime.UtcNow;
                }
                else if (DateTime.UtcNow - quietSince >= quiet && Loop.SinceLastActivity >= quiet)
                {
                    return true;
                }

                Thread.Sleep(20);
            }

            return false;
        }

        /// <summary>
        /// Runs an action on the UI thread and waits for it; an exception it throws is reported as the
        /// app's error (and returned as false).
        /// </summary>
        public static bool OnUiThread(Action action)
        {
            try
            {
                Loop.Invoke(action);
                return true;
            }
            catch (Exception e)
            {
                ReportError(e);
                return false;
            }
        }

        /// <summary>
        /// The name of a view id in the app's Resource.Id (or android:name), else its hex value.
        /// </summary>
        public static string IdName(int id)
        {
            return Table?.IdName(id) ?? (id == View.NoId ? "" : "0x" + id.ToString("x"));
        }

        /// <summary>
        /// Marks where the screen's "since last action" part of the event log starts.
        /// </summary>
        internal static void MarkEvents()
        {
            lock (Lock)
            {
                _eventMark = EventLog.Count;
            }
        }

        internal static IReadOnlyList<string> EventsSinceMark()
        {
            lock (Lock)
            {
                return EventLog.Skip(_eventMark).ToList();
            }
        }

        internal static void AddEvent(string text)
        {
            lock (Lock)
            {
                EventLog.Add(text);
            }
        }

        /// <summary>
        /// An exception that escaped the app's code: printed and kept; the app goes on.
        /// </summary>
        internal static void ReportError(Exception e, string where = null)
        {
            lock (Lock)
            {
                EventLog.Add("error: " + (where == null ? "" : where + ": ") + e.GetType().Name + ": " + e.Message);
            }

            Console.Error.WriteLine("[device] uncaught exception" + (where == null ? "" : " in " + where) + ": " + e);
        }

        internal static Java.Lang.Object GetSystemService(string name)
        {
            return _services != null && _services.TryGetValue(name, out var service) ? service : null;
        }

        internal static ISharedPreferences GetSharedPreferences(string name)
        {
            return Preferences.GetOrAdd(name, n => new SharedPreferencesFile(Path.Combine(DataDirectory, "shared_prefs", n + ".json")));
        }

        internal static void ShowToast(Toast toast)
        {
            var text = toast.View != null ? string.Join(" ", Texts(toast.View)) : toast.Text;
            lock (Lock)
            {
                EventLog.Add("toast: " + text);
            }
        }

        internal static void ShowDialog(Dialog dialog)
        {
            lock (Lock)
            {
                if (!OpenDialogs.Contains(dialog))
                {
                    OpenDialogs.Add(dialog);
                }
            }
        }

        internal static void CloseDialog(Dialog dialog)
        {
            lock (Lock)
            {
                OpenDialogs.Remove(dialog);
            }
        }

        internal static void PostNotification(int id, Notification notification)
        {
            var extras = notification.Extras;
            var text = extras?.GetString(Notification.ExtraTitle) + ": " + extras?.GetString(Notification.ExtraText);
            if (notification.BigContentView?.View is View big)
            {
                text += " [" + string.Join(" ", Texts(big)) + "]";
            }

            KeepNotification(id, notification);
            AddEvent("notification " + id + ": " + text);
        }

        /// <summary>
        /// The activity whose window (or dialog) holds the view.
        /// </summary>
        internal static Activity ActivityOf(View view)
        {
            View root = view;
            while (root.Parent is View parent)
            {
                root = parent;
            }

            lock (Lock)
            {
                return Stack.FirstOrDefault(a => a.Decor == root)
                    ?? OpenDialogs.FirstOrDefault(d => d.ContentView == root || d.TitleView == root)?.Context as Activity;
            }
        }

        static IEnumerable<string> Texts(View view)
        {
            if (view.Visibility != ViewStates.Visible)
            {
                yield break;
            }

            if (view is TextView text && text.Text.Length > 0)
            {
                yield return text.Text;
            }

            if (view is ViewGroup group)
            {
                foreach (var child in group.Children)
                {
                    foreach (var t in Texts(child))
                    {
                        yield return t;
                    }
                }
            }
        }

        /// <summary>
        /// Runs app code; an exception is reported as Android would report a crash, and the device goes on.
        /// </summary>
        static void Guard(Action action, string what)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                ReportError(e, what);
            }
        }

        sealed class Token : Java.Lang.Object, IBinder
        {
        }
    }
}
