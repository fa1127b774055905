/*
 * Message shown to the user. It has creation and expiration times, a type and a delivery channel,
 * optional media with an opacity value, and an action paired with a display name.
 */
using System;
using CaldeTo.Core.Client.Enums;

namespace CaldeTo.Core.Client.Models
{
    public class Notification
    {
        public DateTime CreationDate { get; set; }
        public DateTime ExpirationDate { get; set; }
        public string Message { get; set; }
        public UserNotificationType Type { get; set; }
        public NotificationChannelType Channel { get; set; }
        public string MediaUrl { get; set; }
        public decimal Opacity { get; set; }
        public string ActionName { get; set; }
        public string Action { get; set; }
    }
}
