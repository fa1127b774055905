/*
 * POSTs a password reset for the given email, which travels as a query value and not as a body.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Http;

namespace CaldeTo.Core.Client.Requests
{
    public class PasswordRecoveryRequest : FenvolixBaseRequest
    {
        public PasswordRecoveryRequest(string email) : base ("users/me/reset") 
        {
            this.Post().Query("email",email);
        }
    }
}
