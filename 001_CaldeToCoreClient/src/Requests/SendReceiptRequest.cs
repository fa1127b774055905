/*
 * Asks for a receipt of an order and reads the payload back as an Order.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Http;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Enums;
using CaldeTo.Core.Client.Responses;

namespace CaldeTo.Core.Client.Requests
{
    public class SendReceiptRequest : FenvolixBaseRequest<Order>
    {
        public SendReceiptRequest(string orderId, ReceiptType type) : base($"orders/{orderId}/receipt/{type}")
        {
            // The enum's ToString gives its member name, which matches what the interpolated path
            // contains.
            this.Query("id", orderId).Query("type", type.ToString());
        }
    }
}
