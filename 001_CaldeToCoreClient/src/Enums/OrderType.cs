/*
 * Ways an order is placed or fulfilled, such as pickup, delivery, in-store or self-checkout,
 * numbered 0 to 11; the default is Pickup.
 */
namespace CaldeTo.Core.Client.Enums
{
    public enum OrderType
    {
        Pickup,
        Delivery,
        EatIn,
        Subscription,
        Demo,
        InStore,
        DeliPickup,
        DeliDelivery,
        Hotel,
        InStorePickUp,
        Recovery,
        SelfCheckout
    }
}
