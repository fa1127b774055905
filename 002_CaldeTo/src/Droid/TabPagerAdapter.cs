namespace CaldeTo.Droid
{
    /// <summary>
    /// The tab pager's adapter. MenuViewMenuItemAdapter.cs imports its static members
    /// (using static CaldeTo.Droid.TabPagerAdapter) and uses none, so it holds none.
    /// </summary>
    public class TabPagerAdapter
    {
    }
}
