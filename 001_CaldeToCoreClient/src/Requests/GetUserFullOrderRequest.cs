/*
 * Asks for one order of a given user and reads the payload as an Order, with both ids placed in
 * the path.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Http;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Responses;

namespace CaldeTo.Core.Client.Requests
{
    public class GetUserFullOrderRequest : FenvolixBaseRequest<Order> 
    {
        public GetUserFullOrderRequest(string userId, string orderId): base("users/{id}/fullorder/{orderId}")
        {
            // The Segment names must match the {id} and {orderId} placeholders in the path.
            this.Segment("id",userId).Segment("orderId",orderId);
        }

    }
}
