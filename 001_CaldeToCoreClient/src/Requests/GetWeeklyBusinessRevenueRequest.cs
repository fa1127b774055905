/*
 * Asks for a business's weekly revenue report and reads the rows as a page of ReportData.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Http;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Responses;

namespace CaldeTo.Core.Client.Requests
{
    public class GetWeeklyBusinessRevenueRequest : FenvolixBaseRequest<FenvolixPageData<ReportData>>
    {
        public GetWeeklyBusinessRevenueRequest(string businessId, int weeks) : base ("businesses/weeklyrevenue/businessId/weeks")
        {
            // Both values go as query values, so weeks 4 adds a weeks value of 4; the path has no
            // placeholders to fill.
            this.Query("weeks",weeks).Query("businessId",businessId);
        }
    }
}
