// Part of the Android stand-in's device (no Android counterpart): the other apps on the phone. An intent
// that names no screen of this app (a URL to view, a payment for ATH Movil) goes to another app; the
// device keeps it, so the person at the host can play that app and answer this one.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;

namespace AndroidStandIn
{
    public static partial class Device
    {
        static readonly List<Intent> OtherAppIntents = new List<Intent>();

        /// <summary>
        /// Takes the last intent handed to another app whose data starts with the prefix (e.g.
        /// "athm://"), as that app takes it in hand; null when there is none.
        /// </summary>
        public static Intent TakeIntentToOtherApp(string dataPrefix)
        {
            lock (Lock)
            {
                var intent = OtherAppIntents.LastOrDefault(i => i.Data != null && i.Data.ToString().StartsWith(dataPrefix, System.StringComparison.OrdinalIgnoreCase));
                OtherAppIntents.Remove(intent);
                return intent;
            }
        }

        /// <summary>
        /// Another app answers this one: the app's launcher screen starts (in a new task) with the given
        /// string extras, as a payment app returns its result.
        /// </summary>
        public static void StartLauncherFromOtherApp(IDictionary<string, string> extras)
        {
            var launcher = AppAssembly.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            var intent = new Intent(Application, launcher);
            intent.AddFlags(ActivityFlags.NewTask);
            foreach (var extra in extras)
            {
                intent.PutExtra(extra.Key, extra.Value);
            }

            StartActivity(intent, null, -1);
        }

        static void KeepOtherAppIntent(Intent intent)
        {
            lock (Lock)
            {
                OtherAppIntents.Add(intent);
            }
        }
    }
}
