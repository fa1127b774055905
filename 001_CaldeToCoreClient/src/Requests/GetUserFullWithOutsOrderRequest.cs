/*
 * Asks for one order of a given user on the fullorderwithouts route and reads the payload as an
 * Order, with both ids placed in the path.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Http;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Responses;

namespace CaldeTo.Core.Client.Requests
{
    public class GetUserFullWithOutsOrderRequest : FenvolixBaseRequest<Order> 
    {
        public GetUserFullWithOutsOrderRequest(string userId, string orderId): base("users/{id}/fullorderwithouts/{orderId}")
        {
            // The Segment names must match the {id} and {orderId} placeholders.
            this.Segment("id",userId).Segment("orderId",orderId);
        }
    }
}
