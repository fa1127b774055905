/*
 * Issues a GET with no arguments for promo images and expects paged PromoImage data.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Responses;

namespace CaldeTo.Core.Client.Requests
{
    public class GetPromoImagesRequest : FenvolixBaseRequest<FenvolixPageData<PromoImage>>
    {
        public GetPromoImagesRequest() : base("businesses/promo/images")
        {
            this.Get();
        }
    }
}
