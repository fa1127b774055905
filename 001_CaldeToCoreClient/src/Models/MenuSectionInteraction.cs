using CaldeTo.Core.Client.Enums;

namespace CaldeTo.Core.Client.Models
{
    /// <summary>
    /// An interaction with one menu section.
    /// </summary>
    public class MenuSectionInteraction
    {
        public InteractionType Type { get; set; }
        public string MenuSectionId { get; set; }
    }
}
