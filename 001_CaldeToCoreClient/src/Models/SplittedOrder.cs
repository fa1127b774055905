/*
 * Holds two orders, FirstOrder and SecondOrder, together as one result.
 */
namespace CaldeTo.Core.Client.Models
{
    public class SplittedOrder
    {
        public Order FirstOrder { get; set; }
        public Order SecondOrder { get; set; }
    }
}
