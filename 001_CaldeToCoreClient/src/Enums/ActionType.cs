/*
 * Targets an action can point to: None 0, Department 1, Section 2.
 */
namespace CaldeTo.Core.Client.Enums
{
    public enum ActionType
    {
        None,
        Department,
        Section
    }
}
