/*
 * Services a coupon covers: Pickup 0, Delivery 1 or Both 2.
 */
namespace CaldeTo.Core.Client.Enums
{
    public enum CouponApplicableService
    {
        Pickup,
        Delivery,
        Both
    }
}
