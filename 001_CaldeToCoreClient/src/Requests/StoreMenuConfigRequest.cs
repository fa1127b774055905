/*
 * GETs the web menu configuration for one store from the V2 route, with storeId filling the
 * {storeId} placeholder.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Http;
using CaldeTo.Core.Client.Models;

namespace CaldeTo.Core.Client.Requests
{
    public class StoreMenuConfigRequest : FenvolixBaseRequest<StoreMenuConfig>
    {
        public StoreMenuConfigRequest(string storeId): base ("businesses/V2/{storeId}/web/menu")
        {
            this.Get().Segment("storeId",storeId);
        }
    }
}
