using CaldeTo.Core.Client.Extensions;

namespace CaldeTo.Core.Client.Requests
{
    /// <summary>
    /// Validates the logged in users auth token
    /// </summary>
    public class ValidateUserTokenRequest : FenvolixBaseRequest
    {
        /// <summary>
        /// Takes no arguments; the user is identified by the auth token that is sent with the
        /// request.
        /// </summary>
        public ValidateUserTokenRequest() : base("users/validate")
        {
            this.Get();
        }
    }
}
