/*
 * Account kinds: Consumer 0 or Business 1.
 */
namespace CaldeTo.Core.Client.Enums
{
    public enum UserType
    {
        Consumer,
        Business
    }
}
