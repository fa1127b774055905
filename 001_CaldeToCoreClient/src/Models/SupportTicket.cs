/*
 * A support request with its type, subject, message and contact email, linked to a business and an
 * order by their ids.
 */
namespace CaldeTo.Core.Client.Models
{
    using CaldeTo.Core.Client.Enums;

    public class SupportTicket
    {
        public string BusinessId { get; set; }
        public TicketType Type { get; set; }
        public string Message { get; set; }
        public string OrderId { get; set; }
        public string Email { get; set; }
        public string Subject { get; set; }
    }
}
