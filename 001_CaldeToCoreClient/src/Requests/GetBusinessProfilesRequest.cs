/*
 * Sends a GET with no arguments to users/businessprofiles and expects a page of business profile
 * records in reply.
 */
namespace CaldeTo.Core.Client.Requests {
    using CaldeTo.Core.Client.Extensions;
    using CaldeTo.Core.Client.Models;
    using CaldeTo.Core.Client.Responses;
    using Newtonsoft.Json;
    using System.Net.Http;
    using System.Web;
    
    public class GetBusinessProfilesRequest : FenvolixBaseRequest<FenvolixPageData<BusinessProfile>> {
        
        public GetBusinessProfilesRequest() : 
                base("users/businessprofiles") {
            this.Get();
        }
    }
}
