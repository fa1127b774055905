/*
 * Works like SearchMenuRequest on the V4 path. It takes the page from search.Page and the limit
 * from size, but expects a single TimedSearchModel.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Models;

namespace CaldeTo.Core.Client.Requests
{
    public class TimedSearchMenuRequest : FenvolixBaseRequest<TimedSearchModel>
    {
        public TimedSearchMenuRequest(MenuSearch search, string storeId, int size) : base("businesses/V4/{storeId}/{limit}/{page}")
        {
            this.Post().Content(search).Segment("storeId", storeId).Segment("page", search.Page.ToString()).Segment("limit", size.ToString());
        }
    }
}
