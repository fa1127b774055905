/*
 * POSTs a self-checkout scan with the lane and customer ids placed in the path, and expects no
 * typed payload.
 */
using CaldeTo.Core.Client.Extensions;

namespace CaldeTo.Core.Client.Requests
{
    public class SelfCheckoutQRScanRequest : FenvolixBaseRequest
    {
        public SelfCheckoutQRScanRequest(string laneId, string customerId) : base("selfcheckout/checkout/{laneId}/{customerId}")
        {
            this.Post().Segment("laneId",laneId).Segment("customerId",customerId);
        }
    }
}
