using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Responses;

namespace CaldeTo.Core.Client.Requests
{
    public class GetTodayAnalyticsRequest : FenvolixBaseRequest<FenvolixPageData<Order>>
    {
        /// <summary>
        /// Today's analytics orders; the {locationId} placeholder stays and the value goes as a
        /// query.
        /// </summary>
        public GetTodayAnalyticsRequest(string locationId) : base("analytics/today/{locationId}")
        {
            this.Get().Query("locationId", locationId);
        }
    }
}
