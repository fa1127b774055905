/*
 * Posts a barcode and a product id as a body object with Upc and ProductId fields, and gets back a
 * page of matching menu items.
 */
namespace CaldeTo.Core.Client.Requests {
    using CaldeTo.Core.Client.Extensions;
    using CaldeTo.Core.Client.Models;
    using CaldeTo.Core.Client.Responses;
    using Newtonsoft.Json;
    using System.Net.Http;
    using System.Web;
    
    public class BarcodeProductSearch : FenvolixBaseRequest<FenvolixPageData<MenuItem>> {
        
        public BarcodeProductSearch(string barcode, string id) : 
                base("businesses/V2/upcsearch") {
            this.Post().Content(new { ProductId = id, Upc = barcode });
        }
    }
}
