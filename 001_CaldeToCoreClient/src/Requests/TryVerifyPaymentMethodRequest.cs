/*
 * POSTs an amount and a card id as body fields to users/me/cards/validate and expects no typed
 * payload.
 */
using CaldeTo.Core.Client.Extensions;

namespace CaldeTo.Core.Client.Requests
{
    public class TryVerifyPaymentMethodRequest : FenvolixBaseRequest
    {
        public TryVerifyPaymentMethodRequest(decimal amount, string cardId) : base("users/me/cards/validate")
        {
            this.Post().Content( new {
                      Amount = amount,
                      CardId = cardId
                  });
        }
    }
}
