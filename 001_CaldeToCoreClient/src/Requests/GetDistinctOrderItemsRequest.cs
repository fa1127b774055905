/*
 * Asks for an order's items as paged OrderItem data, with the order id in the {id} slot. No verb
 * is set, so the base request's default applies.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Responses;

namespace CaldeTo.Core.Client.Requests
{
    public class GetDistinctOrderItemsRequest : FenvolixBaseRequest<FenvolixPageData<OrderItem>>
    {
        public GetDistinctOrderItemsRequest(string orderId) : base("orders/{id}/items")
        {
            this.Segment("id", orderId);
        }
    }
}
