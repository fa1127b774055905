namespace CaldeTo.Core.Client.Models
{
    /// <summary>
    /// This is a Business Object, also referred to as a Seller Object, that represents all the necessary fields to identify
    /// a seller.
    /// </summary>
    public class Business : PlainBusiness
    {
    }
}
