/*
 * Sends a PUT with no body to users/me/email/confirm and expects no typed payload.
 */
using CaldeTo.Core.Client.Extensions;

namespace CaldeTo.Core.Client.Requests
{
    public class SendEmailConfirmationRequest : FenvolixBaseRequest
    {
        public SendEmailConfirmationRequest(): base("users/me/email/confirm")
        {
            this.Put();
        }
    }

}
