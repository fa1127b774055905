/*
 * Gender choices: Male 0, Female 1 and Unkown 2.
 */
namespace CaldeTo.Core.Client.Enums
{
    public enum Gender
    {
        Male,
        Female,
        Unkown
    }
}
