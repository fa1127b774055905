/*
 * Issues a GET on the EBT orders path with no arguments and expects paged Order data back.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Responses;

namespace CaldeTo.Core.Client.Requests
{
    public class GetEbtOrdersRequest : FenvolixBaseRequest<FenvolixPageData<Order>>
    {
        public GetEbtOrdersRequest() : base("orders/EBT/orders")
        {
            this.Get();
        }
    }
}
