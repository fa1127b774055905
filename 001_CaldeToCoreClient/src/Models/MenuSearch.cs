namespace CaldeTo.Core.Client.Models
{
    /// <summary>
    /// A menu search as posted to the search endpoints; Page also fills the {page} segment.
    /// </summary>
    public class MenuSearch
    {
        public string SearchString { get; set; }
        public string BusinessId { get; set; }
        public string CategoryId { get; set; }
        public string DepartmentId { get; set; }
        public string SectionName { get; set; }
        public bool EbtFilter { get; set; }
        public bool LoadMore { get; set; }
        public int Page { get; set; }
        public SearchType SearchType { get; set; }
        public SortType Sort { get; set; }
    }
}
