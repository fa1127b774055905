/*
 * Push tag names in uppercase, from CUSTOMER 0 to RUNNER 3.
 */
namespace CaldeTo.Core.Client.Enums
{
    public enum PushTags
    {
        CUSTOMER,
        WNS,
        CONSUMER,
        RUNNER
    }
}
