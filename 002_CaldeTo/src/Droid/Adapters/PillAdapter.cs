using System.Collections.ObjectModel;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using CaldeTo.Droid.Activities.User;

namespace CaldeTo.Droid.Adapters
{
    /// <summary>
    /// A horizontal row of text pills (item_pill, PillViewHolder), one per entry of Tags; the
    /// delivery-coverage screen lists the stores that cover the picked place with it.
    /// </summary>
    public class PillAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Replaced by the screen, which then notifies the adapter.
        /// </summary>
        public ObservableCollection<string> Tags;

        DeliveryCoverageActivity _context;

        public PillAdapter(ObservableCollection<string> tags, DeliveryCoverageActivity context)
        {
            Tags = tags;
            _context = context;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_pill, parent, false);
            return new PillViewHolder(itemView);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var vh = holder as PillViewHolder;
            vh.text.Text = Tags[position];
        }

        public override int ItemCount => Tags.Count;
    }
}
