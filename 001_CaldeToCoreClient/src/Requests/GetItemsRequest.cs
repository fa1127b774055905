/*
 * Looks up menu items from a list of item ids by sending them as a PUT body, and expects paged
 * MenuItem data back.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Responses;
using System.Collections.Generic;

namespace CaldeTo.Core.Client.Requests
{
    /// <summary>
    /// Body shape for GetItemsRequest, which puts the ids under a single ItemList property.
    /// </summary>
    public class ItemListRoot
    {
        public List<string> ItemList { get; set; }
    }

    public class GetItemsRequest : FenvolixBaseRequest<FenvolixPageData<MenuItem>>
    {
        public GetItemsRequest(ItemListRoot obj) : base("orders/V2/productList")
        {
            this.Put().Content(obj);
        }
    }
}
