/*
 * Data holder for a charity shown to users: its identity, text, image, minimum donation amount,
 * and options kept both as a list and as a single string.
 */
using System.Collections.Generic;

namespace CaldeTo.Core.Client.Models
{
    public class Charity
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string ImageUrl { get; set; }
        public decimal MinDonation { get; set; }
        public List<string> Options { get; set; }
        public string OptionsString { get; set; }
    }
}
