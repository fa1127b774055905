/*
 * Sends a marketing proposal. The three values are put into the path and repeated as query values,
 * so type appears as True or False.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Http;

namespace CaldeTo.Core.Client.Requests
{
    public class SendProposalRequest : FenvolixBaseRequest
    {
        public SendProposalRequest(string email, string completeName, bool type) : base($"marketing/proposal/{email}/{completeName}/{type}")
        {
            this.Query("email", email).Query("completeName", completeName).Query("type", type.ToString());
        }
    }
}
