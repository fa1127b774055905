namespace CaldeTo.Core.Client.Models
{
    /// <summary>
    /// An order that waits for the user's feedback.
    /// </summary>
    public class FeedbackObject : Order
    {
    }
}
