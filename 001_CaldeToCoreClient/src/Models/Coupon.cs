using CaldeTo.Core.Client.Enums;

namespace CaldeTo.Core.Client.Models
{
    public class Coupon
    {
        /// <summary>
        /// The Id of a coupon (uniquely identifies a coupon)
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// A Code of a coupon that is client facing
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Defines the coupon type, a percentage discount, a fixed dollar amount
        /// or an InApp Trigger which causes one of offerings of a coupon occur.
        /// </summary>
        public CouponType Type { get; set; }

        /// <summary>
        /// The actual value of the coupon, if the Trigger TYPE is of type In-App, then this
        /// value will all be 0, with its functionality triggered by a floating value from 0 to 1.
        /// </summary>
        public decimal Value { get; set; }

        /// <summary>
        /// Represents if a valid coupon exists, false if doesnt.
        /// </summary>
        public bool IsValid { get; set; }

        /// <summary>
        /// Represents if the coupon has been redeemed, true if it has, false if not.
        /// </summary>
        public bool IsRedeemed { get; set; }

        /// <summary>
        /// Represents if a coupon has expired, true if it has, false if not.
        /// </summary>
        public bool IsExpired { get; set; }

        /// <summary>
        /// Represents the Minimum Amount for a coupon to applied, there will often be coupons for 0(zero), which
        /// means that there is no Minimum amount required to apply the coupon.
        /// </summary>
        public decimal MinimumAmount { get; set; }

        /// <summary>
        /// ApplicationType and AppliesTo work with MatchString and ItemId to narrow where the
        /// coupon applies.
        /// </summary>
        public CouponApplicationType ApplicationType { get; set; }

        public CouponApplicableService AppliesTo { get; set; }

        /// <summary>
        /// Represents a Keyword or Id of a business, or another coupon
        /// </summary>
        public string MatchString { get; set; }

        /// <summary>
        /// If an item it has no effect
        /// </summary>
        public string ItemId { get; set; }

        /// <summary>
        /// AmountCap counts only when HasAmountCap is true, so a cap of 0 with the flag false means
        /// no cap.
        /// </summary>
        public bool HasAmountCap { get; set; }
        public decimal AmountCap { get; set; }
        public string BusinessId { get; set; }
    }
}
