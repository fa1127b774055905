/*
 * GETs the same promo images path as GetPromoImagesRequest, adds the location id through Parameter
 * and expects paged PromotionObject data.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Responses;

namespace CaldeTo.Core.Client.Requests
{
    public class GetPromotionsRequest : FenvolixBaseRequest<FenvolixPageData<PromotionObject>>
    {
        public GetPromotionsRequest(string locationId) : base("businesses/promo/images")
        {
            this.Get().Parameter("locationId", locationId);
        }
    }
}
