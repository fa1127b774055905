/*
 * Searches a business's orders and reads the matches as a page of Order.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Responses;

namespace CaldeTo.Core.Client.Requests
{
    public class SearchBusinessOrdersRequest : FenvolixBaseRequest<FenvolixPageData<Order>>
    {
        public SearchBusinessOrdersRequest(string searchString, string businessId) : base("orders/{id}/search/{q}/{offset}/{limit}")
        {
            // Each value is given both as a path segment and as a query value. Paging is fixed at
            // offset 0 and limit 10, and the constructor has no way to change it.
            this.Segment("id", businessId).Segment("q", searchString).Segment("offset", "0").Segment("limit", "10").Query("offset", 0).Query("q", searchString).Query("limit", 10).Query("id",businessId);
        }
    }
}
