/*
 * Push notification stages: Pending 0, then Approved, Sent, Failed and Denied.
 */
namespace CaldeTo.Core.Client.Models
{
    public enum PushNotificationStatus
    {
        Pending,
        Approved,
        Sent,
        Failed,
        Denied
    }
}
