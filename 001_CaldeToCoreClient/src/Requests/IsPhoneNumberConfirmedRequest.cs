/*
 * GETs whether the current user's phone number is confirmed and reads the payload as a bool.
 */
using CaldeTo.Core.Client.Extensions;

namespace CaldeTo.Core.Client.Requests
{
    public class IsPhoneNumberConfirmedRequest: FenvolixBaseRequest<bool>
    {
        public IsPhoneNumberConfirmedRequest(): base("users/isphoneconfirmed")
        {
            this.Get();
        }

    }
}
