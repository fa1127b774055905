/*
 * POSTs an order id and an amount to orders/split and reads the payload as a SplittedOrder.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Http;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Responses;

namespace CaldeTo.Core.Client.Requests
{
    public class SplitOrderRequest : FenvolixBaseRequest<SplittedOrder>
    {
        public SplitOrderRequest(string id, decimal amount) : base("orders/split")
        {
            // The amount field is lower-case in the body object, while Id is not.
            this.Post().Content( new {
                Id = id,
                amount = amount
            });
        }
    }
}
