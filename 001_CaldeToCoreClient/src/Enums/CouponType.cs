/*
 * Kinds of coupon, from FreeDelivery 0 through discounts and gift cards to Sponsorship 9.
 */
namespace CaldeTo.Core.Client.Enums
{
    public enum CouponType
    {
        FreeDelivery,
        Delivery,
        Reimbursement,
        Food,
        GiftCard,
        Promotional,
        ProductSpecific,
        BrandSpecific,
        PercentDiscount,
        Sponsorship
    }
}
