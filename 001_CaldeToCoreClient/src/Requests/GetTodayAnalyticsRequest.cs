using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Responses;

namespace CaldeTo.Core.Client.Requests
{
    public class GetTodayAnalyticsRequest : FenvolixBaseRequest<FenvolixPageData<Order>>
    {
        /// <summary>
        /// Today's analytics orders; the location id fills {locationId} and also goes as a query.
        /// </summary>
        public GetTodayAnalyticsRequest(string locationId) : base("analytics/today/{locationId}")
        {
            this.Get().Segment("locationId", locationId).Query("locationId", locationId);
        }
    }
}
