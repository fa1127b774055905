/*
 * A log entry recording a user-related event by type, with a description and a message.
 */
namespace CaldeTo.Core.Client.Models
{
    using CaldeTo.Core.Client.Enums;

    public class UserLog
    {
        public string Description { get; set; }
        public UserLogType Type { get; set; }
        public string Message { get; set; }
    }
}
