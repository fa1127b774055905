using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Responses;

namespace CaldeTo.Core.Client.Requests
{
    /// <summary>
    /// Lists the user's start cards.
    /// </summary>
    public class GetStartCardsRequest : FenvolixBaseRequest<FenvolixPageData<CardObject>>
    {
        public GetStartCardsRequest() : base("users/start/cards")
        {
            this.Get();
        }
    }
}
