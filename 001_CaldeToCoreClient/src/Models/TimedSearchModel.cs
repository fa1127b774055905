/*
 * Menu-item search results paired with a Time value; the constructor creates Items empty, so it is
 * never null on a new instance.
 */
namespace CaldeTo.Core.Client.Models
{
    public class TimedSearchModel
    {
        public TimedSearchModel()
        {
            this.Items = new System.Collections.ObjectModel.ObservableCollection<MenuItem>();
        }

        public double Time { get; set; }
        public System.Collections.ObjectModel.ObservableCollection<MenuItem> Items { get; set; }
    }
}
