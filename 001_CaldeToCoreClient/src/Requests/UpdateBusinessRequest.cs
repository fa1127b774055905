using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Models;

namespace CaldeTo.Core.Client.Requests
{
    /// <summary>
    /// PUT to businesses/{id}; the id is filled from the business, and each editable field is sent
    /// as a separate named parameter.
    /// </summary>
    public class UpdateBusinessRequest : FenvolixBaseRequest<PlainBusiness>
    {
        public UpdateBusinessRequest(PlainBusiness updatedBusiness)
            : base("businesses/{id}")
        {
            // The bools and ratings are sent with ToString, so .NET gives "True"/"False".
            // LogoImage and BackgroundImage are also converted with ToString when set; a null value
            // is passed on as null.
            this.Put().Segment("id", updatedBusiness.Id).Query("id", updatedBusiness.Id).Parameter("Name", updatedBusiness.Name)
                .Parameter("Description", updatedBusiness.Description).Parameter("CostRating", updatedBusiness.CostRating.ToString())
                .Parameter("AllowDelivery", updatedBusiness.AllowDelivery.ToString()).Parameter("AllowPickUp", updatedBusiness.AllowPickUp.ToString())
                .Parameter("PricesIncludeTax", updatedBusiness.PricesIncludeTax.ToString()).Parameter("IsBeta", updatedBusiness.IsBeta.ToString()).Parameter("LogoImage", updatedBusiness.LogoImage?.ToString()).Parameter("BackgroundImage", updatedBusiness.BackgroundImage?.ToString());
        }
    }
}
