/*
 * Cost levels in rising order, from Cheap 0 up to Expensive 3.
 */
namespace CaldeTo.Core.Client.Enums
{
    public enum CostRating
    {
        Cheap,
        Budget,
        Affordable,
        Expensive
    }
}
