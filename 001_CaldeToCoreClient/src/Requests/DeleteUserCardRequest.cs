/*
 * Builds a request that deletes one of the current user's cards, with the card id filling the {id}
 * path slot.
 */
namespace CaldeTo.Core.Client.Requests {
    using CaldeTo.Core.Client.Extensions;
    using Newtonsoft.Json;
    using System.Net.Http;
    using System.Web;
    
    public class DeleteUserCardRequest : FenvolixBaseRequest {
        
        public DeleteUserCardRequest(string id) : 
                base("users/me/cards/{id}") {
            this.Put().Delete().Segment("id", id);
        }
    }
}
