/*
 * Holds two paged feeds. FastBusinessFeedRequest lists businesses from businesses/fast, and
 * FastBusinessMenuItemsRequest lists the menu items of one business. Both expose Count and Offset,
 * which add query values and cast the result back to their own type so the calls chain.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Http;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Responses;
namespace CaldeTo.Core.Client.Requests
{
    public class FastBusinessFeedRequest: FenvolixBaseRequest<FenvolixPageData<PlainBusiness>>
    {
        /// <summary>
        /// Only the path is set here; the menu-items request below sets GET explicitly.
        /// </summary>
        public FastBusinessFeedRequest() : base ("businesses/fast")
        {
        }
        
        /// <summary>
        /// Count(10) adds a count query value of 10, and Offset works the same way for offset.
        /// </summary>
        public FastBusinessFeedRequest Count(int count)
        {
            return(FastBusinessFeedRequest)this.Query("count", count);
        }
        
        public FastBusinessFeedRequest Offset(int offset)
        {
            return(FastBusinessFeedRequest)this.Query("offset", offset);
        }
    }
    
    public class FastBusinessMenuItemsRequest: FenvolixBaseRequest<FenvolixPageData<MenuItem>>
    {
        /// <summary>
        /// The id is put straight into the path and is also sent as an id query value, so an id of
        /// "42" gives the path businesses/fastestmenu/42.
        /// </summary>
        public FastBusinessMenuItemsRequest(string id) : base ($"businesses/fastestmenu/{id}")
        {
            this.Get().Query("id",id);
        }
        
        /// <summary>
        /// The cast back to FastBusinessMenuItemsRequest keeps Count and Offset chainable.
        /// </summary>
        public FastBusinessMenuItemsRequest Count(int count)
        {
            return(FastBusinessMenuItemsRequest)this.Query("count", count);
        }
        
        public FastBusinessMenuItemsRequest Offset(int offset)
        {
            return(FastBusinessMenuItemsRequest)this.Query("offset", offset);
        }
    }
}
