/*
 * Puts the full MeUser object as content to users/me, and the request is typed to get a MeUser
 * back.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Models;

namespace CaldeTo.Core.Client.Requests
{
    public class UpdateUserProfileRequest : FenvolixBaseRequest<MeUser>
    {
        public UpdateUserProfileRequest(MeUser updatedUser)
            : base("users/me")
        {
            this.Put().Content(updatedUser);
        }
    }
}
