/*
 * Fetches a business's menu, placing the business id in the {id} path slot; the verb comes from
 * the base default.
 */
namespace CaldeTo.Core.Client.Requests {
    using CaldeTo.Core.Client.Extensions;
    using CaldeTo.Core.Client.Models;
    using Newtonsoft.Json;
    using System.Net.Http;
    using System.Web;
    
    public class GetBusinessMenuRequest : FenvolixBaseRequest<PlainBusiness.Menu> {
        
        public GetBusinessMenuRequest(string businessId) : 
                base("businesses/{id}/menu") {
            this.Segment("id", businessId);
        }
    }
}
