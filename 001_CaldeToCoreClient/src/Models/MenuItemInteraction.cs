using CaldeTo.Core.Client.Enums;

namespace CaldeTo.Core.Client.Models
{
    /// <summary>
    /// An interaction with one menu item (viewed, added to cart, ...).
    /// </summary>
    public class MenuItemInteraction
    {
        public InteractionType Type { get; set; }
        public string MenuItemId { get; set; }
    }
}
