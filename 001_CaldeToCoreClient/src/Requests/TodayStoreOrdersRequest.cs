/*
 * GETs today's orders for one store from analytics/todayorders and reads the payload as a
 * StoreOrdersObject.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Http;
using CaldeTo.Core.Client.Models;

namespace CaldeTo.Core.Client.Requests
{
    public class TodayStoreOrdersRequest : FenvolixBaseRequest<StoreOrdersObject>
    {
        public TodayStoreOrdersRequest(string id) : base("analytics/todayorders/{id}")
        {
            this.Get().Segment("id", id);
        }
    }
}
