/*
 * Requests a page of plain business records from businesses/all, with optional count and offset
 * query values.
 */
namespace CaldeTo.Core.Client.Requests {
    using CaldeTo.Core.Client.Extensions;
    using CaldeTo.Core.Client.Models;
    using CaldeTo.Core.Client.Responses;
    using Newtonsoft.Json;
    using System.Net.Http;
    using System.Web;
    
    public class AllBusinessRequest : FenvolixBaseRequest<FenvolixPageData<PlainBusiness>> {
        
        public AllBusinessRequest() : 
                base("businesses/all") {
        }
        
        /// <summary>
        /// Query hands back this same request type, so Count and Offset can be chained, as in new
        /// AllBusinessRequest().Count(20).Offset(40).
        /// </summary>
        public AllBusinessRequest Count(int count) {
            return this.Query("count", count);
        }
        
        public AllBusinessRequest Offset(int offset) {
            return this.Query("offset", offset);
        }
    }
}
