/*
 * Asks for businesses near a position and reads them as a page of PlainBusiness. The position goes
 * in a header, not in the URL.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Http;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Responses;
namespace CaldeTo.Core.Client.Requests
{
    public class NearBusinessFeedRequest: FenvolixBaseRequest<FenvolixPageData<PlainBusiness>>
    {
        public NearBusinessFeedRequest(string latlon) : base ("businesses/near")
        {
            // latlon becomes the X-Geo-Location header value.
            this.Header("X-Geo-Location", latlon);
        }
        
        /// <summary>
        /// The cast back to NearBusinessFeedRequest lets Count and Offset chain in either order, as
        /// in Count(20).Offset(40).
        /// </summary>
        public NearBusinessFeedRequest Count(int count)
        {
            return(NearBusinessFeedRequest)this.Query("count", count);
        }
        
        public NearBusinessFeedRequest Offset(int offset)
        {
            return(NearBusinessFeedRequest)this.Query("offset", offset);
        }
    }
}
