/*
 * POSTs the store id in the users/favstore path, with no body and no typed payload.
 */
using CaldeTo.Core.Client.Extensions;

namespace CaldeTo.Core.Client.Requests
{
    public class SetFavoriteStoreRequest : FenvolixBaseRequest
    {
        public SetFavoriteStoreRequest(string id) : base("users/favstore/{id}")
        {
            this.Post().Segment("id", id);
        }
    }
}
