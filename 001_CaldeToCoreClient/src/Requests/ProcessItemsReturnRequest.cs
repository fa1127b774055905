/*
 * Sends a PUT that returns items of an order, with the order id and the items in the path and the
 * order total as a parameter.
 */
using System.Globalization;
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Http;

namespace CaldeTo.Core.Client.Requests
{
    public class ProcessItemsReturnRequest : FenvolixBaseRequest
    {
        public ProcessItemsReturnRequest(string orderId, string items, decimal amount) : base("/orders/{id}/return/{items}")
        {
            // InvariantCulture keeps a dot as the decimal separator, so 12.50m is sent as "12.50"
            // whatever the device culture is.
            this.Put().Segment("id", orderId).Segment("items", items).Parameter("OrderTotal", amount.ToString(CultureInfo.InvariantCulture));
        }
    }
}
