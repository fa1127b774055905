/*
 * Asks for the pickup fee of an order as a single decimal by POSTing a small body.
 */
using CaldeTo.Core.Client.Enums;
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Responses;

namespace CaldeTo.Core.Client.Requests
{
    /// <summary>
    /// Body for GetPickupFeeRequest, holding the business id, the order total and the payment type.
    /// </summary>
    public class PickupFeeObject
    {
        public string Id { get; set; }
        public decimal Total { get; set; }
        public PaymentType Payment { get; set; }
    }

    public class GetPickupFeeRequest : FenvolixBaseRequest<decimal>
    {
        public GetPickupFeeRequest(string buisnessId, decimal total, PaymentType paymentType) : base("businesses/pickupfee")
        {
            this.Post().Content(new PickupFeeObject { Id = buisnessId, Total = total, Payment = paymentType });
        }
    }
}
