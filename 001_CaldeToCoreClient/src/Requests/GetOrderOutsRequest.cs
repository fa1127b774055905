/*
 * POSTs a NewOrder as the body to the validateouts path and expects paged string data back.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Responses;

namespace CaldeTo.Core.Client.Requests
{
    public class GetOrderOutsRequest : FenvolixBaseRequest<FenvolixPageData<string>>
    {
        public GetOrderOutsRequest(NewOrder order) : base("orders/validateouts")
        {
            this.Post().Content(order);
        }
    }
}
