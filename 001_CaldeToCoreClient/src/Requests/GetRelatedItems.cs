/*
 * GETs items related to one item in a store, filling both path slots, and expects paged MenuItem
 * data.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Responses;

namespace CaldeTo.Core.Client.Requests
{
    public class GetRelatedItems : FenvolixBaseRequest<FenvolixPageData<MenuItem>>
    {
        public GetRelatedItems(string storeId, string itemId) : base("businesses/{storeId}/{itemId}/related")
        {
            this.Get().Segment("storeId", storeId).Segment("itemId", itemId);
        }
    }
}
