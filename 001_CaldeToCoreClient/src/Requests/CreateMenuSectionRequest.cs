/*
 * Posts a new menu section for a business, with the business id filling {id} and the name and
 * description sent as parameters, returning a page of sections.
 */
namespace CaldeTo.Core.Client.Requests {
    using CaldeTo.Core.Client.Extensions;
    using CaldeTo.Core.Client.Models;
    using CaldeTo.Core.Client.Responses;
    using Newtonsoft.Json;
    using System.Net.Http;
    using System.Web;
    
    public class CreateMenuSectionRequest : FenvolixBaseRequest<FenvolixPageData<MenuSection>> {
        
        public CreateMenuSectionRequest(string businessId, string sectionName, string sectionDescription) : 
                base("businesses/{id}/menusections") {
            this.Post().Segment("id", businessId).Parameter("Name", sectionName).Parameter("Description", sectionDescription);
        }
    }
}
