using CaldeTo.Core.Client.Enums;

namespace CaldeTo.Core.Client.Models
{
    /// <summary>
    /// An app interaction sent for analytics; Data carries its properties as JSON, or a push id.
    /// </summary>
    public class GenericInteraction
    {
        public InteractionType Type { get; set; }
        public string Data { get; set; }
        public string ItemId { get; set; }
    }
}
