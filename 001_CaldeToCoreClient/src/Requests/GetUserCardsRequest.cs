/*
 * Builds a GET for the current user's saved cards and reads the payload as a page of UserCard
 * items.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Http;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Responses;

namespace CaldeTo.Core.Client.Requests
{
    public class GetUserCardsRequest : FenvolixBaseRequest<FenvolixPageData<UserCard>>
    {
        public GetUserCardsRequest() : base ("users/me/cards")
        {
            this.Get();
        }
    }
}
