/*
 * Sets the status of a friendship; the status is cast to int first, so the route carries its
 * number, not its member name.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Models;

namespace CaldeTo.Core.Client.Requests
{
    public class UpdateFriendRequestRequest : FenvolixBaseRequest
    {
        public UpdateFriendRequestRequest(string id, FriendStatus status) : base("users/friendship/update/{id}/{status}")
        {
            this.Put().Segment("id", id).Segment("status", ((int)status).ToString());
        }
    }
}
