/*
 * Delivery request stages in order, from Pending 0 to Delivered 3.
 */
namespace CaldeTo.Core.Client.Enums
{
    public enum DeliveryRequestStatus
    {
        Pending,
        Approved,
        OnItsWay,
        Delivered
    }
}
