using System.Collections.Generic;
using System.Collections.ObjectModel;
using CaldeTo.Core.Client.Models;

namespace CaldeTo.Droid.Activities.User
{
    /// <summary>
    /// What ItemPickerActivity lists, passed as JSON in its "Model" extra: the order's items or
    /// plain text lines.
    /// </summary>
    public class ItemPickerActivityModel
    {
        public ObservableCollection<OrderItem> OrderItems { get; set; }

        public List<string> Strings { get; set; }
    }
}
