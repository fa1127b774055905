/*
 * Issues a GET for one order by id through the {id} slot and expects a single Order.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Models;

namespace CaldeTo.Core.Client.Requests
{
    public class GetOrderRequest : FenvolixBaseRequest<Order>
    {
        public GetOrderRequest(string id) : base("orders/order/{id}")
        {
            this.Get().Segment("id", id);
        }
    }
}
