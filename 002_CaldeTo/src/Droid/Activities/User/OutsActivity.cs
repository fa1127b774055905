using System.Collections.Generic;
using Android.App;
using CaldeTo.Core.Client.Models;

namespace CaldeTo.Droid.Activities.User
{
    /// <summary>
    /// The order's items that are out of stock ("outsIds" extra), each in an OutItemFragment
    /// that can remove it from the cart.
    /// </summary>
    [Activity(Label = "Syvator ToGo")]
    public class OutsActivity : SyvatorActivity
    {
        /// <summary>
        /// Amount of the items still out; OutItemFragment takes a removed item's amount off.
        /// </summary>
        public decimal _outCount;

        /// <summary>
        /// The out-of-stock items; OutItemFragment removes an item the user takes out.
        /// </summary>
        public List<OrderItemModel> _items;

        /// <summary>
        /// Called by OutItemFragment after it removed an item. The screen draws no list yet, so
        /// there is nothing to redraw.
        /// </summary>
        public void Draw()
        {
        }
    }
}
