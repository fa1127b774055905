/*
 * Delivery pricing methods Distance, Radial, Fixed, GeoLocation and Free, numbered 0 to 4.
 */
namespace CaldeTo.Core.Client.Enums
{
    public enum DeliveryFormula
    {
        Distance,
        Radial,
        Fixed,
        GeoLocation,
        Free
    }
}
