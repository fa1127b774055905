/*
 * Puts a whole DeliveryRequest as content to deliveries/{id}/request, and its Id fills both the
 * {id} segment and the id query value.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Models;

namespace CaldeTo.Core.Client.Requests
{
    public class UpdateDeliveryRequest : FenvolixBaseRequest<DeliveryRequest>
    {
        public UpdateDeliveryRequest(DeliveryRequest tmpRequest)
            : base("deliveries/{id}/request")
        {
            this.Put().Segment("id", tmpRequest.Id).Query("id", tmpRequest.Id).Content(tmpRequest);
        }
    }
}
