/*
 * Lists orders pending feedback as paged FeedbackObject data; the constructor sets no verb. Count
 * and Offset each add a query value and return a GetFeedbackOrdersRequest, so they chain, as in
 * new GetFeedbackOrdersRequest().Count(20).Offset(40).
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Responses;

namespace CaldeTo.Core.Client.Requests
{
    public class GetFeedbackOrdersRequest : FenvolixBaseRequest<FenvolixPageData<FeedbackObject>>
    {
        public GetFeedbackOrdersRequest() : base("orders/pendingfeedback")
        {
        }

        public GetFeedbackOrdersRequest Count(int count)
        {
            return this.Query("count", count);
        }

        public GetFeedbackOrdersRequest Offset(int offset)
        {
            return this.Query("offset", offset);
        }
    }
}
