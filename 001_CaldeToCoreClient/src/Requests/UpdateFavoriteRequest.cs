/*
 * Posts to users/favorites/{id}, with only the id in the route and no body.
 */
using CaldeTo.Core.Client.Extensions;

namespace CaldeTo.Core.Client.Requests
{
    public class UpdateFavoriteRequest : FenvolixBaseRequest
    {
        public UpdateFavoriteRequest(string id) : base("users/favorites/{id}")
        {
            this.Post().Segment("id", id);
        }
    }
}
