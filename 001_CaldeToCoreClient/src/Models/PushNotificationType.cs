/*
 * Push notification kinds: Broadcast 0, User 1 and Custom 2.
 */
namespace CaldeTo.Core.Client.Models
{
    public enum PushNotificationType
    {
        Broadcast,
        User,
        Custom
    }
}
