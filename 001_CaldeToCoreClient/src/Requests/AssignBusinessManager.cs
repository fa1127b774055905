/*
 * Declares an empty internal class with no members or behavior.
 */
namespace CaldeTo.Core.Client.Requests {
    internal class AssignBusinessManager {
    }
}
