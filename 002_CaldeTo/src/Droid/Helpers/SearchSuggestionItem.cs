namespace CaldeTo.Droid.Helpers
{
    /// <summary>
    /// One row of the search box's suggestion list.
    /// </summary>
    public class SearchSuggestionItem
    {
        public string SuggestionText { get; set; }
    }
}
