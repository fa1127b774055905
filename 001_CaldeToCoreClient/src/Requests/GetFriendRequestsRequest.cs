/*
 * Issues a GET with no arguments for pending friend requests and expects paged Friend data.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Responses;

namespace CaldeTo.Core.Client.Requests
{
    public class GetFriendRequestsRequest : FenvolixBaseRequest<FenvolixPageData<Friend>>
    {
        public GetFriendRequestsRequest() : base("users/friendRequests")
        {
            this.Get();
        }
    }
}
