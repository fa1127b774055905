using System.Collections.Generic;
using System.Linq;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Helpers;
using FFImageLoading;
using FFImageLoading.Work;

namespace CaldeTo.Droid.Activities.User
{
    /// <summary>
    /// Lists the cart's items on the substitutes screen (item_substitute, SubstituteItemViewHolder);
    /// each switch sets whether that item may be substituted, on every cart line of the item.
    /// </summary>
    public class SubstituteItemsAdapter : RecyclerView.Adapter
    {
        List<OrderItemModel> _items;

        public SubstituteItemsAdapter(List<OrderItemModel> items)
        {
            _items = items;
        }

        /// <summary>
        /// Inflates a row and attaches the switch's tap handler once; it reads the holder's current
        /// item and the switch's new state.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_substitute, parent, false);
            var vh = new SubstituteItemViewHolder(itemView);
            vh.yesSwitch.Click += (sender, e) =>
            {
                foreach (var line in Helper.globalCartItemsList.Where(i => i.ItemId == vh._item.ItemId))
                {
                    line.AcceptsSubstitute = vh.yesSwitch.Checked;
                }
            };
            return vh;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var vh = holder as SubstituteItemViewHolder;
            var item = _items[position];

            vh.nameLbl.Text = (item.Brand + " " + item.Name).Trim();
            vh.descriptionLbl.Text = item.Description;
            vh.imageView.DataLocationUri = item.ItemImage;
            ImageService.Instance.LoadUrl(item.ItemImage)
                .LoadingPlaceholder("basket", ImageSource.Filepath)
                .Into(vh.imageView);
            vh.yesSwitch.Checked = item.AcceptsSubstitute;
            vh._item = item;
        }

        public override int ItemCount => _items.Count;
    }
}
