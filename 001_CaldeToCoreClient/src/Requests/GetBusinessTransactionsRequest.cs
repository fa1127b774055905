/*
 * Fetches a page of transaction report rows for a business; the id is interpolated straight into
 * the path rather than going through Segment, and it is also sent as the id query value.
 */
namespace CaldeTo.Core.Client.Requests {
    using CaldeTo.Core.Client.Extensions;
    using CaldeTo.Core.Client.Models;
    using CaldeTo.Core.Client.Responses;
    using Newtonsoft.Json;
    using System.Net.Http;
    using System.Web;
    
    public class GetBusinessTransactionsRequest : FenvolixBaseRequest<FenvolixPageData<ReportData>> {
        
        public GetBusinessTransactionsRequest(string businessId) : 
                base($"businesses/{businessId}/transactions") {
            this.Get().Query("id", businessId);
        }
    }
}
