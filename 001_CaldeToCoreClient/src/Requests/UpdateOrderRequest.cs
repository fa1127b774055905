/*
 * Puts a whole ApprovalObject to orders: the same body as the order name change, but to a
 * different route.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Models;

namespace CaldeTo.Core.Client.Requests
{
    public class UpdateOrderRequest : FenvolixBaseRequest<Order>
    {
        public UpdateOrderRequest(ApprovalObject tmpApproval)
            : base("orders")
        {
            this.Put().Content(tmpApproval);
        }
    }
}
