/*
 * Has the same shape as the favorite request, but posts to users/wishlist/{id}.
 */
using CaldeTo.Core.Client.Extensions;

namespace CaldeTo.Core.Client.Requests
{
    public class UpdateWishlistRequest : FenvolixBaseRequest
    {
        public UpdateWishlistRequest(string id) : base("users/wishlist/{id}")
        {
            this.Post().Segment("id", id);
        }
    }
}
