/*
 * Updates one price entry at businesses/{id}/price, using the price item's own Id and sending
 * Description and Price as parameters; the request is typed to return FenvolixPageData of
 * PriceItem.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Responses;

namespace CaldeTo.Core.Client.Requests
{
    public class UpdatePriceRequest : FenvolixBaseRequest<FenvolixPageData<MenuItem.PriceItem>>
    {
        public UpdatePriceRequest(MenuItem.PriceItem tmpPrice)
            : base("businesses/{id}/price")
        {
            this.Put().Segment("id", tmpPrice.Id).Query("id", tmpPrice.Id).Parameter("Description", tmpPrice.Description).Parameter("Price", tmpPrice.Price);
        }
    }
}
