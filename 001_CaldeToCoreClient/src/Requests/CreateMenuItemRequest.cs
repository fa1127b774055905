/*
 * Posts a new menu item built from the given item's fields, placing the section and menu ids in
 * the path and sending the rest as parameters.
 */
namespace CaldeTo.Core.Client.Requests {
    using CaldeTo.Core.Client.Extensions;
    using CaldeTo.Core.Client.Models;
    using Newtonsoft.Json;
    using System.Net.Http;
    using System.Web;
    
    public class CreateMenuItemRequest : FenvolixBaseRequest<MenuItem> {
        
        public CreateMenuItemRequest(MenuItem tmpMenuItem) : 
                base("businesses/{secId}/menuitem/{menuId}") {
            // Section and menu ids go both into the path and out as parameters;
            // RequiresInstructions and IsAvailable are always sent as "False", whatever the item
            // holds.
            this.Post().Segment("secId", tmpMenuItem.SectionId).Segment("menuId", tmpMenuItem.MenuId).Parameter("Name", tmpMenuItem.Name).Parameter("Description", tmpMenuItem.Description).Parameter("ImageUrl", tmpMenuItem.ImageUrl).Parameter("MenuId", tmpMenuItem.MenuId).Parameter("IsPackagingSensitive", tmpMenuItem.IsPackagingSensitive.ToString()).Parameter("IsTemperatureSensitive", tmpMenuItem.IsTemperatureSensitive.ToString()).Parameter("RequiresInstructions", false.ToString()).Parameter("IsAvailable", false.ToString()).Parameter("SectionId", tmpMenuItem.SectionId);
        }
    }
}
