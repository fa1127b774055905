/*
 * Posts to activate a card by id, with the id in both the route and the query, and expects a bool
 * back.
 */
using CaldeTo.Core.Client.Extensions;

namespace CaldeTo.Core.Client.Requests
{
    public class VerifySecurityCharge : FenvolixBaseRequest<bool>
    {
        public VerifySecurityCharge(string id) : base("users/me/cards/old/activate/{id}")
        {
            this.Post().Segment("id", id).Query("id", id);
        }
    }
}
