/*
 * Fetches a store's menu as one Menu object rather than a page. The store id fills the path and
 * the limit is fixed at 10, giving for example businesses/V2/s1/menu/10. No verb is set.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Models;
using static CaldeTo.Core.Client.Models.PlainBusiness;
using CaldeTo.Core.Client.Responses;

namespace CaldeTo.Core.Client.Requests
{
    public class GetDynamicDepartmentsRequest : FenvolixBaseRequest<Menu>
    {
        public GetDynamicDepartmentsRequest(string storeId) : base("businesses/V2/{storeId}/menu/{limit}")
        {
            this.Segment("storeId", storeId).Segment("limit", 10.ToString());
        }
    }
}
