/*
 * Fetches a page of payout report rows for the given number of weeks, which appears both in the
 * path and as a query value, so 4 gives reports/businesses/payouts/4.
 */
namespace CaldeTo.Core.Client.Requests {
    using CaldeTo.Core.Client.Extensions;
    using CaldeTo.Core.Client.Models;
    using CaldeTo.Core.Client.Responses;
    using Newtonsoft.Json;
    using System.Net.Http;
    using System.Web;
    
    public class GetBusinessesPayoutsRequest : FenvolixBaseRequest<FenvolixPageData<ReportData>> {
        
        public GetBusinessesPayoutsRequest(int weeks) : 
                base($"reports/businesses/payouts/{weeks}") {
            this.Query("weeks", weeks);
        }
    }
}
