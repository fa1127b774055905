using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Responses;

namespace CaldeTo.Core.Client.Requests
{
    public class GetRunnersPayoutsRequest : FenvolixBaseRequest<FenvolixPageData<ReportData>>
    {
        /// <summary>
        /// The {weeks} segment is filled from weeks, which also goes out as a query value.
        /// </summary>
        public GetRunnersPayoutsRequest(int weeks) : base($"reports/runners/payouts/{weeks}")
        {
            this.Query("weeks", weeks);
        }
    }
}
