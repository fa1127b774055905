/*
 * GETs the transaction history of an order, with the order id in the {orderId} slot, and expects
 * paged Transaction data.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Responses;

namespace CaldeTo.Core.Client.Requests
{
    public class GetTransactionDetailsRequest : FenvolixBaseRequest<FenvolixPageData<Transaction>>
    {
        public GetTransactionDetailsRequest(string orderId) : base("orders/trx/history/{orderId}")
        {
            this.Get().Segment("orderId", orderId);
        }
    }
}
