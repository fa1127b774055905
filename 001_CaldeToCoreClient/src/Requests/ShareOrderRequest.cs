/*
 * POSTs a body with OrderId and FriendId to users/shareorder and expects no typed payload.
 */
using CaldeTo.Core.Client.Extensions;

namespace CaldeTo.Core.Client.Requests
{
    public class ShareOrderRequest : FenvolixBaseRequest
    {
        public ShareOrderRequest(string orderId, string friendId) : base("users/shareorder")
        {
            this.Post().Content( new {
                OrderId = orderId,
                FriendId = friendId
            });
        }
    }
}
