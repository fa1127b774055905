/*
 * Issues a GET for the current user's favorites and expects paged FavoriteItem data.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Responses;

namespace CaldeTo.Core.Client.Requests
{
    public class GetFavoritesRequest : FenvolixBaseRequest<FenvolixPageData<FavoriteItem>>
    {
        public GetFavoritesRequest() : base("users/favorites")
        {
            this.Get();
        }
    }
}
