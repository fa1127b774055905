// Part of the Android stand-in's device (no Android counterpart): the notifications the app posted, which
// the user can tap (the tap sends the notification's PendingIntent), and broadcasts delivered to the
// receivers the app declares in its manifest ([BroadcastReceiver] with [IntentFilter]).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;

namespace AndroidStandIn
{
    public static partial class Device
    {
        static readonly List<KeyValuePair<int, Notification>> PostedNotifications = new List<KeyValuePair<int, Notification>>();

        /// <summary>
        /// Keeps a posted notification; one with the same id replaces it, as on Android.
        /// </summary>
        static void KeepNotification(int id, Notification notification)
        {
            lock (Lock)
            {
                PostedNotifications.RemoveAll(p => p.Key == id);
                PostedNotifications.Add(new KeyValuePair<int, Notification>(id, notification));
            }
        }

        /// <summary>
        /// Taps the shown notification with this id (the latest one when null): its content intent is sent
        /// and, when it cancels itself on a tap, it leaves the status bar.
        /// </summary>
        public static void TapNotification(int? id = null)
        {
            Act(() =>
            {
                KeyValuePair<int, Notification> posted;
                lock (Lock)
                {
                    posted = id == null ? PostedNotifications.LastOrDefault() : PostedNotifications.FirstOrDefault(p => p.Key == id);
                    if (posted.Value == null)
                    {
                        throw new ActionException(id == null ? "no notification is shown" : "no notification " + id + " is shown");
                    }

                    if (posted.Value.AutoCancel)
                    {
                        PostedNotifications.Remove(posted);
                    }
                }

                if (posted.Value.ContentIntent != null)
                {
                    StartActivity(posted.Value.ContentIntent.Intent, null, -1);
                }
            });
        }

        /// <summary>
        /// Sends a broadcast to the app's declared receivers whose intent filter has its action: each is
        /// created and gets it in OnReceive on the UI thread, as Android does.
        /// </summary>
        public static void SendBroadcast(Intent intent)
        {
            var receivers = AppAssembly.GetTypes().Where(t => t.IsSubclassOf(typeof(BroadcastReceiver)) && !t.IsAbstract
                && t.GetCustomAttribute<BroadcastReceiverAttribute>() != null
                && t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(intent.Action)));
            foreach (var type in receivers)
            {
                Loop.Post(() => Guard(() => ((BroadcastReceiver)Activator.CreateInstance(type)).OnReceive(Application, intent), type.Name + ".OnReceive"));
            }
        }
    }
}
