/*
 * Menu item scores in rising order, from Bad 0 to Amazing 3.
 */
namespace CaldeTo.Core.Client.Enums
{
    public enum MenuItemScore
    {
        Bad,
        Good,
        Great,
        Amazing
    }

}
