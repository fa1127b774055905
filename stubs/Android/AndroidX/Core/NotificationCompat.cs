// Stands in for AndroidX.Core.App.NotificationCompat with its Builder and BigTextStyle (Xamarin.AndroidX.Core):
// builds an Android.App.Notification the app posts through NotificationManager, which keeps it for the host.
// The built notification carries what the stand-in phone shows: title, text, tap intent and big view.
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Widget;

namespace AndroidX.Core.App
{
    /// <summary>
    /// Notification helpers that work on every Android version.
    /// </summary>
    public class NotificationCompat : Java.Lang.Object
    {
        NotificationCompat()
        {
        }

        /// <summary>
        /// Builds a notification.
        /// </summary>
        public class Builder : Java.Lang.Object
        {
            string _title;
            string _text;
            PendingIntent _contentIntent;
            RemoteViews _bigContentView;
            bool _autoCancel;

            /// <summary>
            /// A builder for a notification of the channel (the channel's settings apply on Android 8+).
            /// </summary>
            public Builder(Context context, string channelId)
            {
            }

            public Builder SetContentTitle(string title)
            {
                _title = title;
                return this;
            }

            public Builder SetContentText(string text)
            {
                _text = text;
                return this;
            }

            /// <summary>
            /// The intent sent when the notification is tapped.
            /// </summary>
            public Builder SetContentIntent(PendingIntent intent)
            {
                _contentIntent = intent;
                return this;
            }

            /// <summary>
            /// The view shown when the notification is expanded.
            /// </summary>
            public Builder SetCustomBigContentView(RemoteViews contentView)
            {
                _bigContentView = contentView;
                return this;
            }

            /// <summary>
            /// The status bar icon (the stand-in phone has no status bar).
            /// </summary>
            public Builder SetSmallIcon(int icon)
            {
                return this;
            }

            /// <summary>
            /// The picture beside the text (not drawn here).
            /// </summary>
            public Builder SetLargeIcon(Bitmap icon)
            {
                return this;
            }

            /// <summary>
            /// Where the notification ranks (the stand-in phone lists them in posting order).
            /// </summary>
            public Builder SetPriority(int pri)
            {
                return this;
            }

            /// <summary>
            /// Whether a tap dismisses the notification.
            /// </summary>
            public Builder SetAutoCancel(bool autoCancel)
            {
                _autoCancel = autoCancel;
                return this;
            }

            /// <summary>
            /// Which default sound, vibration and light to use (none exist here).
            /// </summary>
            public Builder SetDefaults(int defaults)
            {
                return this;
            }

            /// <summary>
            /// The group the notification is bundled in.
            /// </summary>
            public Builder SetGroup(string groupKey)
            {
                return this;
            }

            /// <summary>
            /// The sound played on posting (the stand-in phone has no speaker).
            /// </summary>
            public Builder SetSound(Android.Net.Uri sound)
            {
                return this;
            }

            /// <summary>
            /// A new notification with the title and text in its extras, as Android's builder puts them.
            /// </summary>
            public Notification Build()
            {
                var notification = new Notification { ContentIntent = _contentIntent, BigContentView = _bigContentView, AutoCancel = _autoCancel };
                notification.Extras.PutString(Notification.ExtraTitle, _title);
                notification.Extras.PutString(Notification.ExtraText, _text);
                return notification;
            }
        }

        /// <summary>
        /// An expanded notification with a long text.
        /// </summary>
        public class BigTextStyle : Java.Lang.Object
        {
            public BigTextStyle()
            {
            }

            /// <summary>
            /// The long text shown when expanded.
            /// </summary>
            public BigTextStyle BigText(string cs)
            {
                Text = cs;
                return this;
            }

            internal string Text { get; private set; }
        }
    }
}
