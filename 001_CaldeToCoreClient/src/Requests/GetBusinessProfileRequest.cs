/*
 * Fetches a business profile, placing the business id in the {id} path slot; no verb is set, so
 * the base default applies.
 */
namespace CaldeTo.Core.Client.Requests {
    using CaldeTo.Core.Client.Extensions;
    using CaldeTo.Core.Client.Models;
    using Newtonsoft.Json;
    using System.Net.Http;
    using System.Web;
    
    public class GetBusinessProfileRequest : FenvolixBaseRequest<PlainBusiness> {
        
        public GetBusinessProfileRequest(string businessId) : 
                base("businesses/{id}/profile") {
            this.Segment("id", businessId);
        }
    }
}
