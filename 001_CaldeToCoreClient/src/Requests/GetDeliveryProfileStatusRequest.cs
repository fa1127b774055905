/*
 * Builds a GET for a delivery profile by placing the user id in the {id} slot of the deliveries
 * path, and expects a single DeliveryProfile back.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Responses;

namespace CaldeTo.Core.Client.Requests
{
    public class GetDeliveryProfileStatusRequest : FenvolixBaseRequest<DeliveryProfile>
    {
        public GetDeliveryProfileStatusRequest(string userId) : base("deliveries/{id}/profile")
        {
            this.Get().Segment("id", userId);
        }
    }
}
