/*
 * Pricing schemes for an item, with UnitPricing as the default value 0.
 */
namespace CaldeTo.Core.Client.Enums
{
    public enum ApplicablePricing
    {
        UnitPricing,
        SplitPackage,
        GroupSpecial,
        GroupAdjusted,
        PriceLimited,
        MultiplePricing
    }
}
