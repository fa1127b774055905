/*
 * Requests a page of customer records, passing limit and offset as query values; the path ends in
 * a slash and no verb is set.
 */
namespace CaldeTo.Core.Client.Requests {
    using CaldeTo.Core.Client.Extensions;
    using CaldeTo.Core.Client.Models;
    using CaldeTo.Core.Client.Responses;
    using Newtonsoft.Json;
    using System.Net.Http;
    using System.Web;
    
    public class GetAllCustomers : FenvolixBaseRequest<FenvolixPageData<MeUser>> {
        
        public GetAllCustomers(int limit, int offset) : 
                base("users/all/") {
            this.Query("offset", offset).Query("limit", limit);
        }
    }
}
