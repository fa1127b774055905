/*
 * Language codes as lowercase members: en 0 and es 1.
 */
namespace CaldeTo.Core.Client.Enums
{
    public enum Language
    {
        en,
        es
    }
}
