namespace CaldeTo.Core.Client.Models
{
    /// <summary>
    /// The address found for a position.
    /// </summary>
    public class GeoCodingObject
    {
        public string Country { get; set; }
        public string Zip { get; set; }
        public string Street { get; set; }
        public string City { get; set; }
    }
}
