/*
 * Feedback states: None 0, then Submitted, Read and Denied.
 */
namespace CaldeTo.Core.Client.Enums
{
    public enum FeedbackStatus
    {
        None,
        Submitted,
        Read,
        Denied
    }
}
