/*
 * Payment method available at a location. It holds the provider, selector, charge and payment
 * types, and a minimum charge. Flags mark which services it may be used in, whether non-food
 * products, transfers or free delivery apply, and whether tax is excluded. Public, private and
 * transfer tokens are kept as plain strings alongside these settings.
 */
using CaldeTo.Core.Client.Enums;

namespace CaldeTo.Core.Client.Models
{
    public class PaymentOption
    {
        public string Id { get; set; }
        public string LocationId { get; set; }
        public string Name { get; set; }
        public string ImageUrl { get; set; }
        public PaymentProvider Provider { get; set; }
        public PaymentSelector Selector { get; set; }
        public PaymentChargeType ChargeType { get; set; }
        public PaymentType PaymentType { get; set; }
        public bool AllowNonFoodProducts { get; set; }
        public bool TaxExcluded { get; set; }
        public string PublicToken { get; set; }
        public decimal MinCharge { get; set; }
        public bool AllowedInSelfCheckoutService { get; set; }
        public bool AllowedInDeliService { get; set; }
        public bool AllowedInRegularService { get; set; }
        public string TransferToken { get; set; }
        public bool AllowTransfers { get; set; }
        public string PrivateToken { get; set; }
        public bool HasFreeDelivery { get; set; }

    }
}
