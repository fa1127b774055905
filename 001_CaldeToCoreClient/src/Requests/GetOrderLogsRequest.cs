/*
 * Asks for an order's log entries as paged OrderLog data, with the order id in {id}. No verb is
 * set here.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Responses;

namespace CaldeTo.Core.Client.Requests
{
    public class GetOrderLogsRequest : FenvolixBaseRequest<FenvolixPageData<OrderLog>>
    {
        public GetOrderLogsRequest(string orderId) : base("/orders/{id}/logs")
        {
            this.Segment("id", orderId);
        }
    }
}
