/*
 * Builds a GET for the current user's locations and reads the payload as a page of UserLocation.
 * Both constructors produce the same path and verb.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Http;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Responses;

namespace CaldeTo.Core.Client.Requests
{
    public class GetUserLocationsRequest : FenvolixBaseRequest<FenvolixPageData<UserLocation>>
    {
        public GetUserLocationsRequest() : base("users/me/locations")
        {
            this.Get();
        }
        
        public GetUserLocationsRequest(string storeId): base("users/me/locations")
        {
            this.Get();
        }
    }
}
