/*
 * Order feedback whose rating is a FeedbackRating enum rather than an integer, plus a
 * FeedbackStatus.
 */
namespace CaldeTo.Core.Client.Models
{
    using CaldeTo.Core.Client.Enums;

    public class ServiceFeedbackBindingModel
    {
        public string Comment { get; set; }

        public FeedbackRating Rating { get; set; }

        public string OrderId { get; set; }

        public FeedbackStatus FeedbackStatus { get; set; }
    }


}
