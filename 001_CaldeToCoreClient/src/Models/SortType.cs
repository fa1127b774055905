/*
 * Sort orders: Default 0, alphabetical or price in either direction, and Brand 5.
 */
namespace CaldeTo.Core.Client.Models
{
    public enum SortType
    {
        Default,
        AlphaAsc,
        AlphaDesc,
        PriceAsc,
        PriceDesc,
        Brand
    }
}
