/*
 * Requests a change to one user's delivery profile status.
 */
using CaldeTo.Core.Client.Enums;
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Models;

namespace CaldeTo.Core.Client.Requests
{
    public class UpdateDeliveryProfileRequest : FenvolixBaseRequest<DeliveryProfile>
    {
        public UpdateDeliveryProfileRequest(string userId, DeliveryProfileStatus status)
            : base("deliveries/{id}/update")
        {
            // ToString sends the name of the enum member, not its number, and the user id fills
            // both the segment and the query.
            this.Put().Segment("id", userId).Query("id", userId).Parameter("Status", status.ToString());
        }
    }
}
