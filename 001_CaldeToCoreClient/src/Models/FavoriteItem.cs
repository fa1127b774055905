namespace CaldeTo.Core.Client.Models
{
    /// <summary>
    /// A menu item the user marked as favourite.
    /// </summary>
    public class FavoriteItem
    {
        public string MenuItemId { get; set; }
        public bool IsActive { get; set; }
    }
}
