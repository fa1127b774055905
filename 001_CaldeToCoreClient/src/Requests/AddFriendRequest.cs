/*
 * Builds a PUT request on the friendship route whose only route value is the friend code passed to
 * the constructor.
 */
using CaldeTo.Core.Client.Extensions;

namespace CaldeTo.Core.Client.Requests
{
    public class AddFriendRequest : FenvolixBaseRequest
    {
        public AddFriendRequest(string friendcode) : base("users/friendship/{friendcode}")
        {
            this.Put()
                .Segment("friendcode", friendcode);
        }
    }
}
