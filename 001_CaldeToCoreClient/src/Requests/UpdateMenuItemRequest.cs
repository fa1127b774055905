using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Models;

namespace CaldeTo.Core.Client.Requests
{
    /// <summary>
    /// Updates one menu item; both {id} and {secid} are filled from the item and also sent as query
    /// values.
    /// </summary>
    public class UpdateMenuItemRequest : FenvolixBaseRequest<MenuItem>
    {
        public UpdateMenuItemRequest(MenuItem updatedMenuItem)
            : base("businesses/{id}/menuitem/{secid}")
        {
            // Only these fields are sent; prices are not part of this request and go through
            // UpdatePriceRequest.
            this.Put().Segment("id", updatedMenuItem.Id).Segment("secid", updatedMenuItem.SectionId).Query("id", updatedMenuItem.Id).Query("secid", updatedMenuItem.SectionId).Parameter("Name", updatedMenuItem.Name)
                .Parameter("Description", updatedMenuItem.Description).Parameter("ImageUrl", updatedMenuItem.ImageUrl)
                .Parameter("IsPackagingSensitive", updatedMenuItem.IsPackagingSensitive.ToString()).Parameter("IsTemperatureSensitive", updatedMenuItem.IsTemperatureSensitive.ToString())
                .Parameter("IsAvailable", updatedMenuItem.IsAvailable.ToString());
        }
    }
}
