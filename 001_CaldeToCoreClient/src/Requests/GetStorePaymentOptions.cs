/*
 * GETs the payment options for a location and service, each filling its own path slot, and expects
 * paged PaymentOption data.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Responses;

namespace CaldeTo.Core.Client.Requests
{
    public class GetStorePaymentOptions : FenvolixBaseRequest<FenvolixPageData<PaymentOption>>
    {
        public GetStorePaymentOptions(string locationId, string service) : base("businesses/payments/options/{locationId}/{service}")
        {
            this.Get().Segment("locationId", locationId).Segment("service", service);
        }
    }
}
