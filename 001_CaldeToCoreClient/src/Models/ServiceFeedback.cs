/*
 * Feedback on an order: a free-text comment and an integer rating.
 */
namespace CaldeTo.Core.Client.Models
{
    public class ServiceFeedback
    {
        public string Comment { get; set; }

        public int Rating { get; set; }

        public string OrderId { get; set; }
    }
}
