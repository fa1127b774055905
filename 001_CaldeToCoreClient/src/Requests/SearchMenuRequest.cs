/*
 * POSTs a MenuSearch to a V3 store path and expects paged MenuItem data. The page comes from
 * search.Page and the limit from size, so page 1 and size 20 give businesses/V3/s1/20/1.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Responses;

namespace CaldeTo.Core.Client.Requests
{
    public class SearchMenuRequest : FenvolixBaseRequest<FenvolixPageData<MenuItem>>
    {
        public SearchMenuRequest(MenuSearch search, string storeId, int size) : base("businesses/V3/{storeId}/{limit}/{page}")
        {
            this.Post().Content(search).Segment("storeId", storeId).Segment("page", search.Page.ToString()).Segment("limit", size.ToString());
        }
    }
}
