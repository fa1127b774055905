/*
 * Requests analytics/ytd for one id and is typed to return a YTDObject; the id goes only into the
 * route.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Models;

namespace CaldeTo.Core.Client.Requests
{
    public class YTDAnalyticsRequest : FenvolixBaseRequest<YTDObject>
    {
        public YTDAnalyticsRequest(string id) : base("analytics/ytd/{id}")
        {
            this.Segment("id", id);
        }
    }
}
