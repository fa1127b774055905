namespace CaldeTo.Core.Client.Models
{
    /// <summary>
    /// A section of a store's menu.
    /// </summary>
    public class MenuSection
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}
