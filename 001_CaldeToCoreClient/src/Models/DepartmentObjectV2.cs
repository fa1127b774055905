namespace CaldeTo.Core.Client.Models
{
    /// <summary>
    /// A department of a store's menu configuration.
    /// </summary>
    public class DepartmentObjectV2
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}
