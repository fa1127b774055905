namespace CaldeTo.Core.Client.Models
{
    /// <summary>
    /// An order in progress, as the live-orders page lists it.
    /// </summary>
    public class LiveOrder : Order
    {
    }
}
