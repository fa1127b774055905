/*
 * Posts the verification code as a query value, not in the body.
 */
using CaldeTo.Core.Client.Extensions;

namespace CaldeTo.Core.Client.Requests
{
    public class VerifyPhoneRequest : FenvolixBaseRequest
    {
        public VerifyPhoneRequest(string code) : base("users/me/phone/verify")
        {
            this.Post().Query("code", code);
        }
    }
}
