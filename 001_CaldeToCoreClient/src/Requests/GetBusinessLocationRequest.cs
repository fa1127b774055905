/*
 * Fetches a business location, with the location id filling the {id} slot of the path; no verb is
 * set, so the base default applies.
 */
namespace CaldeTo.Core.Client.Requests {
    using CaldeTo.Core.Client.Extensions;
    using CaldeTo.Core.Client.Models;
    using Newtonsoft.Json;
    using System.Net.Http;
    using System.Web;
    
    public class GetBusinessLocationRequest : FenvolixBaseRequest<PlainBusiness.Location> {
        
        public GetBusinessLocationRequest(string locationId) : 
                base("businesses/{id}/location") {
            this.Segment("id", locationId);
        }
    }
}
