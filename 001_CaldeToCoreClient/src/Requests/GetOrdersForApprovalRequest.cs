/*
 * Issues a GET with no arguments on the orders override path and expects paged Order data.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Responses;

namespace CaldeTo.Core.Client.Requests
{
    public class GetOrdersForApprovalRequest : FenvolixBaseRequest<FenvolixPageData<Models.Order>>
    {
        public GetOrdersForApprovalRequest() : base("orders/override")
        {
            this.Get();
        }
    }
}
