/*
 * Sends a DELETE that removes one of the current user's saved locations, with its id filling the
 * {id} slot.
 */
namespace CaldeTo.Core.Client.Requests {
    using CaldeTo.Core.Client.Extensions;
    using Newtonsoft.Json;
    using System.Net.Http;
    using System.Web;
    
    public class DeleteUserLocationRequest : FenvolixBaseRequest {
        
        public DeleteUserLocationRequest(string id) : 
                base("users/me/locations/{id}") {
            this.Delete().Segment("id", id);
        }
    }
}
