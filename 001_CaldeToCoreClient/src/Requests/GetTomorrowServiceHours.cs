/*
 * Mirrors GetTodayServiceHours but targets the tomorrowsh path. It POSTs order and item totals and
 * expects paged DateTime data.
 */
using CaldeTo.Core.Client.Enums;
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Responses;
using System;

namespace CaldeTo.Core.Client.Requests
{
    public class GetTomorrowServiceHours : FenvolixBaseRequest<FenvolixPageData<DateTime>>
    {
        public GetTomorrowServiceHours(string businessId, string locationId,OrderType type, decimal orderTotal, decimal itemCount) : base("businesses/V2/{businessId}/{locationId}/tomorrowsh/{type}")
        {
            // As with today's hours, the enum's name rather than its number fills the {type} slot.
            this.Post().Content(new { order = orderTotal, item = itemCount }).Segment("businessId", businessId).Segment("locationId", locationId).Segment("type", type.ToString());
        }
    }
}
