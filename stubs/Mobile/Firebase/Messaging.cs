// Stand-in for Firebase Cloud Messaging (Firebase.Messaging): the app's messaging service receives
// the pushes and tokens that the host hands to the phone (MobileStandIn.Devices.Push).
using System.Collections.Generic;
using Android.App;

namespace Firebase.Messaging
{
    /// <summary>
    /// A push message: its data payload and, for a notification push, the notification.
    /// </summary>
    public class RemoteMessage : Java.Lang.Object
    {
        readonly Notification notification;

        internal RemoteMessage(IDictionary<string, string> data, Notification notification)
        {
            Data = data;
            this.notification = notification;
        }

        /// <summary>
        /// The data payload; reading a key it lacks throws KeyNotFoundException, as the binding's dictionary does.
        /// </summary>
        public IDictionary<string, string> Data { get; }

        /// <summary>
        /// The notification part, or null for a data-only push.
        /// </summary>
        public Notification GetNotification()
        {
            return notification;
        }

        /// <summary>
        /// The notification part of a push.
        /// </summary>
        public class Notification : Java.Lang.Object
        {
            internal Notification(string body)
            {
                Body = body;
            }

            public string Body { get; }
        }
    }

    /// <summary>
    /// The base of the app's service that receives pushes and new registration tokens. Pushes
    /// arrive on a worker thread, as Firebase hands them over.
    /// </summary>
    public class FirebaseMessagingService : Service
    {
        public virtual void OnMessageReceived(RemoteMessage message)
        {
        }

        public virtual void OnNewToken(string token)
        {
        }
    }
}
