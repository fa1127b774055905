/*
 * Groups three order requests. The picker request POSTs to a fast-orders path with a limit fixed
 * at 200, the page number and a filter. The feedback request GETs orders pending feedback as paged
 * Order data. The last one GETs the user's single pending Order.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Responses;


namespace CaldeTo.Core.Client.Requests
{
    public class GetPendingPickerOrdersRequest : FenvolixBaseRequest<FenvolixPageData<Order>>
    {
        /// <summary>
        /// With page 2 and filter open, the path ends in orders/fast/200/2/open. The page goes
        /// straight into the offset slot rather than being multiplied by 200.
        /// </summary>
        public GetPendingPickerOrdersRequest(string businessId, int page, string filter) : base("businesses/V2/{id}/orders/fast/{limit}/{offset}/{filter}")
        {
            // An empty body is sent. The filter fills the {filter} path segment and also goes as
            // a query value.
            this.Post().Content(new { }).Segment("id", businessId).Segment("limit", 200.ToString()).Segment("offset", page.ToString()).Segment("filter", filter).Query("filter", filter);
        }
    }


    public class GetPendingFeedbackRequest : FenvolixBaseRequest<FenvolixPageData<Order>>
    {
        public GetPendingFeedbackRequest() : base("orders/pendingfeedback")
        {
            this.Get();
        }
    }


    public class GetPendingOrderRequest : FenvolixBaseRequest<Order>
    {
        public GetPendingOrderRequest() : base("users/pendingorder")
        {
            this.Get();
        }
    }
}
