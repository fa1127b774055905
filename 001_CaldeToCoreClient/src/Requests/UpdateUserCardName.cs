/*
 * Puts a name on card and an image URL to an order's route; orderId must not be null, because
 * ToString is called on it.
 */
using CaldeTo.Core.Client.Extensions;

namespace CaldeTo.Core.Client.Requests
{
    public class UpdateUserCardName : FenvolixBaseRequest
    {
        public UpdateUserCardName(string orderId, string nameOnCard, string imageUrl)
            : base("orders/updatecardidimage/{orderId}")
        {
            this.Put().Segment("orderId", orderId.ToString()).Content(new { nameOnCard, imageUrl });
        }
    }
}
