/*
 * Records user interactions by POSTing the given object as the body. Menu item interactions go to
 * interactions/mi, and menu section interactions go to interactions/generic. Neither request reads
 * a typed payload.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Http;
using CaldeTo.Core.Client.Models;

namespace CaldeTo.Core.Client.Requests
{
    public class CreateMenuItemInteractionRequest : FenvolixBaseRequest
    {
        public CreateMenuItemInteractionRequest(MenuItemInteraction newObject) : base("users/interactions/mi")
        {
            this.Post().Content(newObject);
        }
    }

    public class CreateMenuSectionInteractionRequest : FenvolixBaseRequest
    {
        public CreateMenuSectionInteractionRequest(MenuSectionInteraction newObject) : base("users/interactions/generic")
        {
           this.Post().Content(newObject);
        }
    }

}
