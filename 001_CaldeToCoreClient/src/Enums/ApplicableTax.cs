/*
 * Tax scope choices None, Municipal, State and Both, numbered 0 to 3.
 */
namespace CaldeTo.Core.Client.Enums
{
    public enum ApplicableTax
    {
        None,
        Municipal,
        State,
        Both
    }
}
