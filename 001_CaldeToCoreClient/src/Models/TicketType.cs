/*
 * Ticket categories: General 0, Order 1, Account 2, Items 3.
 */
namespace CaldeTo.Core.Client.Models
{
    public enum TicketType
    {
        General,
        Order,
        Account,
        Items
    }
}
