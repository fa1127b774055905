// Device side of Firebase Cloud Messaging on the stand-in phone: the host hands it pushes and
// registration tokens, and it gives them to the app's messaging service (and a push's broadcast to
// the app's receivers). The app never imports this namespace.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Firebase.Messaging;

namespace MobileStandIn.Devices
{
    /// <summary>
    /// The push channel to the app.
    /// </summary>
    public static class Push
    {
        static readonly object locker = new object();
        static FirebaseMessagingService service;

        /// <summary>
        /// The action of the broadcast that carries a push to the phone.
        /// </summary>
        const string ReceiveAction = "com.google.android.c2dm.intent.RECEIVE";

        /// <summary>
        /// Delivers a push to the app's messaging service, on a worker thread as Firebase does: a
        /// data push when notificationBody is null, else a notification push with that body (and
        /// the data). The broadcast that carried it (its data as extras) then reaches the app's
        /// receivers declared for it. The task ends when the service has handled it.
        /// </summary>
        public static Task Deliver(IDictionary<string, string> data, string notificationBody = null)
        {
            var message = new RemoteMessage(new Dictionary<string, string>(data ?? new Dictionary<string, string>()),
                notificationBody == null ? null : new RemoteMessage.Notification(notificationBody));
            return Task.Run(() =>
            {
                Service().OnMessageReceived(message);
                var intent = new Intent { Action = ReceiveAction };
                foreach (var pair in message.Data)
                {
                    intent.PutExtra(pair.Key, pair.Value);
                }
                AndroidStandIn.Device.SendBroadcast(intent);
            });
        }

        /// <summary>
        /// Gives the app's messaging service a new registration token, on a worker thread.
        /// </summary>
        public static Task NewToken(string token)
        {
            return Task.Run(() => Service().OnNewToken(token));
        }

        /// <summary>
        /// The app's messaging service (the subclass of FirebaseMessagingService in the app's assembly),
        /// created on first use.
        /// </summary>
        static FirebaseMessagingService Service()
        {
            lock (locker)
            {
                if (service == null)
                {
                    var type = AndroidStandIn.Device.AppAssembly.GetTypes()
                        .FirstOrDefault(t => t.IsSubclassOf(typeof(FirebaseMessagingService)) && !t.IsAbstract);
                    if (type == null)
                    {
                        throw new InvalidOperationException("The app has no FirebaseMessagingService.");
                    }
                    service = (FirebaseMessagingService)Activator.CreateInstance(type);
                    service.OnCreate();
                }
                return service;
            }
        }
    }
}
