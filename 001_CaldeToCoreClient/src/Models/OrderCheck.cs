/*
 * Two flags: whether an order may use EBT, and whether an ID check is required.
 */
using CaldeTo.Core.Client.Enums;

namespace CaldeTo.Core.Client.Models
{
    public class OrderCheck
    {
        public bool AllowEbt { get; set; }
        public bool CheckId { get; set; }
    }
}
