/*
 * Asks for one page of the current user's notifications, with the page number and page size
 * written into the path.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Http;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Responses;

namespace CaldeTo.Core.Client.Requests
{
    public class GetUserNotificationsRequest : FenvolixBaseRequest<FenvolixPageData<Notification>>
    {
        public GetUserNotificationsRequest(int page, int size): base("users/me/notifications/{page}/{size}")
        {
            // The ints are turned into strings for Segment, so page 2 and size 20 give the values
            // "2" and "20".
            this.Get().Segment("page",page.ToString()).Segment("size",size.ToString());
        }

    }
}
