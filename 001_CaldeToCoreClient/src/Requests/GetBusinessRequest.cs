/*
 * Fetches one business with a GET on the v2 path, with the business id filling the {id} slot.
 */
namespace CaldeTo.Core.Client.Requests {
    using CaldeTo.Core.Client.Extensions;
    using CaldeTo.Core.Client.Models;
    using Newtonsoft.Json;
    using System.Net.Http;
    using System.Web;
    
    public class GetBusinessRequest : FenvolixBaseRequest<PlainBusiness> {
        
        public GetBusinessRequest(string id) : 
                base("businesses/v2/{id}") {
            this.Get().Segment("id", id);
        }
    }
}
