namespace CaldeTo.Core.Client.Models
{
    /// <summary>
    /// This represents the I and N's in the category table that will be inside the
    /// Category DTO below. Because this is a simple I and N data structure, it'll be a Tuple
    /// </summary>
    public class CategoryTupleDto
    {
        /// <summary>
        /// This will denote a category name, where it is easy to see what
        /// category is being denoted
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// This represents a Category Guid
        /// </summary>
        public string Id { get; set; }
    }
}
