// Stands in for Android.App.Notification, NotificationManager, NotificationChannel, NotificationImportance,
// PendingIntent, AlarmManager and AlarmType (Mono.Android). Posted notifications and set alarms are kept by
// the stand-in device so the host can show them.
using System;
using Android.Content;
using Android.Media;
using Android.OS;
using AndroidStandIn;

namespace Android.App
{
    /// <summary>
    /// A notification; its title and text travel in Extras, as Android's builders put them.
    /// </summary>
    public class Notification : Java.Lang.Object
    {
        public const string ExtraTitle = "android.title";

        public const string ExtraText = "android.text";

        public Bundle Extras { get; set; } = new Bundle();

        public PendingIntent ContentIntent { get; set; }

        public Android.Widget.RemoteViews BigContentView { get; set; }

        /// <summary>
        /// Whether a tap on it takes it off the status bar (Android's FLAG_AUTO_CANCEL).
        /// </summary>
        internal bool AutoCancel { get; set; }
    }

    /// <summary>
    /// Posts notifications to the status bar (the device's list).
    /// </summary>
    public class NotificationManager : Java.Lang.Object
    {
        internal NotificationManager()
        {
        }

        public void CreateNotificationChannel(NotificationChannel channel)
        {
            Device.NotificationChannels[channel.Id] = channel;
        }

        public void Notify(int id, Notification notification)
        {
            Device.PostNotification(id, notification);
        }
    }

    /// <summary>
    /// A category of notifications with its importance and sound.
    /// </summary>
    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
            Name = name;
            Importance = importance;
        }

        internal string Id { get; }

        internal string Name { get; }

        internal NotificationImportance Importance { get; }

        public int LightColor { get; set; }

        internal bool ShouldShowLights { get; private set; }

        internal bool CanBypassDnd { get; private set; }

        internal Android.Net.Uri Sound { get; private set; }

        public void EnableLights(bool lights)
        {
            ShouldShowLights = lights;
        }

        public void SetBypassDnd(bool bypassDnd)
        {
            CanBypassDnd = bypassDnd;
        }

        public void SetSound(Android.Net.Uri sound, AudioAttributes audioAttributes)
        {
            Sound = sound;
        }
    }

    public enum NotificationImportance
    {
        None = 0,
        Min = 1,
        Low = 2,
        Default = 3,
        High = 4,
        Max = 5
    }

    /// <summary>
    /// An intent to be sent later on the app's behalf.
    /// </summary>
    public sealed class PendingIntent : Java.Lang.Object
    {
        PendingIntent(Intent intent)
        {
            Intent = intent;
        }

        internal Intent Intent { get; }

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            return new PendingIntent(intent);
        }
    }

    [Flags]
    public enum PendingIntentFlags
    {
        UpdateCurrent = 134217728,
        CancelCurrent = 268435456,
        Immutable = 67108864
    }

    /// <summary>
    /// Schedules intents for a time (kept in the device's alarm list).
    /// </summary>
    public class AlarmManager : Java.Lang.Object
    {
        internal AlarmManager()
        {
        }

        /// <summary>
        /// Sets an alarm at a time in milliseconds since 1970 (UTC) for Rtc.
        /// </summary>
        public void Set(AlarmType type, long triggerAtMillis, PendingIntent operation)
        {
            var at = DateTimeOffset.FromUnixTimeMilliseconds(triggerAtMillis);
            Device.AddEvent("alarm at " + at.ToString("u") + ": " + operation.Intent);
        }
    }

    public enum AlarmType
    {
        RtcWakeup = 0,
        Rtc = 1,
        ElapsedRealtimeWakeup = 2,
        ElapsedRealtime = 3
    }
}
