/*
 * Sends the access token in the {id} slot of the users/me path. No verb and no typed result are
 * declared.
 */
using CaldeTo.Core.Client.Extensions;

namespace CaldeTo.Core.Client.Requests
{
    public class GetFacebookIdRequest : FenvolixBaseRequest
    {
        public GetFacebookIdRequest(string accessToken) : base("users/me/{id}/facebook")
        {
            this.Segment("id", accessToken);
        }
    }
}
