/*
 * A push notification record: its message in two languages, optional media URL, status and type,
 * delivery date, failure count, tags, and the user it targets.
 */
namespace CaldeTo.Core.Client.Models
{
    using System;

    public class PushNotification
    {
        public string MessageSPA { get; set; }
        public string MessageENG { get; set; }
        public string MediaUrl { get; set; }
        
         public PushNotificationStatus Status { get; set; }
        public PushNotificationType Type { get; set; }
        public DateTime DeliveryDate { get; set; }
        public int FailedCount { get; set; }
        public string Tags { get; set; }

        public string UserId { get; set; }
        public string Id { get; set; }
    }
}
