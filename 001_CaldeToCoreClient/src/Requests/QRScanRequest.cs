/*
 * Holds two POSTs for a check-in scan that place the station and customer ids in the path.
 * QRScanRequest expects no typed payload. QRScanRequestV2 uses the v2 route and reads the payload
 * as an AfterOrderPopup.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Models;

namespace CaldeTo.Core.Client.Requests
{
    public class QRScanRequest : FenvolixBaseRequest
    {
        public QRScanRequest(string stationId, string customerId) : base("deliveries/pucheckin/{stationId}/{customerId}")
        {
            this.Post().Segment("stationId", stationId).Segment("customerId", customerId);
        }
    }

    public class QRScanRequestV2 : FenvolixBaseRequest<AfterOrderPopup>
    {
        public QRScanRequestV2(string stationId, string customerId) : base("deliveries/pucheckin/v2/{stationId}/{customerId}")
        {
            // The Segment names must match the {stationId} and {customerId} placeholders of the v2
            // route.
            this.Post().Segment("stationId", stationId).Segment("customerId", customerId);
        }
    }
}
