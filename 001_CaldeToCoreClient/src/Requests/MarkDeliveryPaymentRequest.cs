/*
 * Sends a PUT with the payment int in the path's {type} slot and expects no typed payload.
 */
using CaldeTo.Core.Client.Extensions;

namespace CaldeTo.Core.Client.Requests
{
    public class MarkDeliveryPaymentRequest : FenvolixBaseRequest
    {
        public MarkDeliveryPaymentRequest(int payment) : base("orders/ebt/deliverypayment/{type}")
        {
            this.Put().Segment("type", payment.ToString());
        }
    }
}
