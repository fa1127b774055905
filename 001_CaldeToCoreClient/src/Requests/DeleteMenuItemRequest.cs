namespace CaldeTo.Core.Client.Requests {
    using CaldeTo.Core.Client.Extensions;
    using Newtonsoft.Json;
    using System.Net.Http;
    using System.Web;
    
    public class DeleteMenuItemRequest : FenvolixBaseRequest {
        
        /// <summary>
        /// Deletes a menu item; the item id fills the path and is also sent as the "id" value.
        /// </summary>
        public DeleteMenuItemRequest(string menuItemId) : 
                base("businesses/{id}/menuitem") {
            this.Delete().Segment("id", menuItemId).Query("id", menuItemId);
        }
    }
}
