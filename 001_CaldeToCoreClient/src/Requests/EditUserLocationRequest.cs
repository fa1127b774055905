/*
 * Posts the whole location object as the body to update a saved location, and expects the updated
 * location in reply.
 */
namespace CaldeTo.Core.Client.Requests {
    using CaldeTo.Core.Client.Extensions;
    using CaldeTo.Core.Client.Models;
    using Newtonsoft.Json;
    using System.Net.Http;
    using System.Web;
    
    public class EditUserLocationRequest : FenvolixBaseRequest<UserLocation> {
        
        public EditUserLocationRequest(UserLocation location) : 
                base("users/me/locations") {
            this.Post().Content(location);
        }
    }
}
