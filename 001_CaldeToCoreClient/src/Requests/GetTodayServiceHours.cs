/*
 * POSTs the order total and item count as order and item to get today's service hours as paged
 * DateTime data. The business id, location id and order type fill the path.
 */
using CaldeTo.Core.Client.Enums;
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Responses;
using System;

namespace CaldeTo.Core.Client.Requests
{
    public class GetTodayServiceHours : FenvolixBaseRequest<FenvolixPageData<DateTime>>
    {
        public GetTodayServiceHours(string businessId,string locationId,OrderType type,decimal orderTotal,decimal itemCount) : base("businesses/V2/{businessId}/{locationId}/todaysh/{type}")
        {
            // type.ToString() puts the enum member name into the path, not its numeric value.
            this.Post().Content(new { order = orderTotal, item = itemCount }).Segment("businessId", businessId).Segment("locationId", locationId).Segment("type", type.ToString());
        }
    }
}
