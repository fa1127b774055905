/*
 * GETs the top products for one store, with storeId filling the {storeId} placeholder, and reads
 * the payload as a TopProductsObject.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Http;
using CaldeTo.Core.Client.Models;

namespace CaldeTo.Core.Client.Requests
{
    public class TopProductsAnalyticsRequest : FenvolixBaseRequest<TopProductsObject>
    {
        public TopProductsAnalyticsRequest(string storeId) : base("analytics/topproducts/{storeId}")
        {
            this.Get().Segment("storeId", storeId);
        }
    }
}
