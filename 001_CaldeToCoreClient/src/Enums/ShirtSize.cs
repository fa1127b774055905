/*
 * Shirt sizes in ascending order, from XSmall 0 to XXLarge 5.
 */
namespace CaldeTo.Core.Client.Enums
{
    public enum ShirtSize
    {
        XSmall,
        Small,
        Medium,
        Large,
        XLarge,
        XXLarge
    }
}
