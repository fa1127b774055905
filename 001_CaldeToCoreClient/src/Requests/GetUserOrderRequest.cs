/*
 * Asks for one order of a given user and reads the payload as an Order.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Http;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Responses;

namespace CaldeTo.Core.Client.Requests
{
    public class GetUserOrderRequest : FenvolixBaseRequest<Order>
    {
        public GetUserOrderRequest(string userId, string orderId): base ("users/{id}/order/{orderId}")
        {
            // The Segment names must match the {id} and {orderId} placeholders.
            this.Segment("id",userId).Segment("orderId",orderId);
        }

    }
}
