/*
 * Issues a GET with no arguments for the user's friendships and expects paged Friend data.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Responses;

namespace CaldeTo.Core.Client.Requests
{
    public class GetFriendsRequest : FenvolixBaseRequest<FenvolixPageData<Friend>>
    {
        public GetFriendsRequest() : base("users/friendships")
        {
            this.Get();
        }
    }
}
