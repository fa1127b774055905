/*
 * Puts the whole ApprovalObject to orders/changeordername; the route carries no id, so any order
 * id travels only inside the object.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Models;

namespace CaldeTo.Core.Client.Requests
{
    public class UpdateOrderNameRequest : FenvolixBaseRequest<Order>
    {
        public UpdateOrderNameRequest(ApprovalObject tmpApproval)
            : base("orders/changeordername")
        {
            this.Put().Content(tmpApproval);
        }
    }
}
