/*
 * Numeric order is Bad, Good, Soso, Great, Amazing, so Soso 2 compares above Good 1.
 */
namespace CaldeTo.Core.Client.Enums
{
    public enum FeedbackRating
    {
        Bad,
        Good,
        Soso,
        Great,
        Amazing
    }
}
