/*
 * POSTs the removal of the friendship with the given id, and the id fills the path's {id} slot.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Http;

namespace CaldeTo.Core.Client.Requests
{
    public class RemoveFriendRequest : FenvolixBaseRequest
    {
        public RemoveFriendRequest(string id) : base ("users/friendship/remove/{id}")
        {
            this.Post().Segment("id",id);
        }
    }
}
