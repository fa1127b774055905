/*
 * Issues a GET with no arguments for pending deliveries and expects paged DeliveryRequest data.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Responses;

namespace CaldeTo.Core.Client.Requests
{
    public class GetPendingDeliveriesRequest : FenvolixBaseRequest<FenvolixPageData<DeliveryRequest>>
    {
        public GetPendingDeliveriesRequest() : base("deliveries/pending")
        {
            this.Get();
        }
    }
}
