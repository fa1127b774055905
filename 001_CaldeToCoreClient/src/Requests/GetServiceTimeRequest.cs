/*
 * Asks for available service times as paged ServiceDate data through two variants. The regular one
 * posts to a v3 business hours path, and the deli one posts to a v2 deli path. Both put the
 * location id in the path and send prep time, totals, order type and delivery location in the
 * body.
 */
using CaldeTo.Core.Client.Enums;
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Responses;
using System;

namespace CaldeTo.Core.Client.Requests
{
    public class GetRegularServiceTime : FenvolixBaseRequest<FenvolixPageData<ServiceDate>>
    {
        public GetRegularServiceTime(string locationId, TimeSpan prepTime, decimal itemTotal, decimal orderTotal, OrderType orderType, string deliveryLocationId, string referenceOrderId) : base("businesses/hours/v3/{locationId}")
        {
            // prepTime is sent as TotalHours, a double, so 90 minutes goes out as 1.5. This
            // variant also carries referenceOrderId.
            this.Post().Segment("locationId", locationId).Content(new { prepTime = prepTime.TotalHours, itemTotal, orderTotal, orderType, deliveryLocationId, referenceOrderId });
        }
    }

    public class GetDeliServiceTime : FenvolixBaseRequest<FenvolixPageData<ServiceDate>>
    {
        public GetDeliServiceTime(string locationId, TimeSpan prepTime, decimal itemTotal, decimal orderTotal, OrderType orderType, string deliveryLocationId) : base("deli/deli/hours/v2/{locationId}")
        {
            // Same body as the regular variant without referenceOrderId.
            this.Post().Segment("locationId", locationId).Content(new { prepTime = prepTime.TotalHours, itemTotal, orderTotal, orderType, deliveryLocationId });
        }
    }
}
