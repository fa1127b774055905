/*
 * Builds a GET on users/me/phone/verify with no segments, body or query values.
 */
using CaldeTo.Core.Client.Extensions;

namespace CaldeTo.Core.Client.Requests
{
    public class SendActivationTextRequest: FenvolixBaseRequest
    {
        public SendActivationTextRequest(string phone): base("users/me/phone/verify")
        {
            this.Get();
        }

    }
}
