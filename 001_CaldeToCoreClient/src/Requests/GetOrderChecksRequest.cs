/*
 * Issues a GET for an order's checks with the id in the {id} slot, and expects one OrderCheck
 * object rather than a page.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Responses;

namespace CaldeTo.Core.Client.Requests
{
    public class GetOrderChecksRequest : FenvolixBaseRequest<OrderCheck>
    {
        public GetOrderChecksRequest(string id) : base("orders/order/{id}/checks")
        {
            this.Get().Segment("id", id);
        }
    }
}
