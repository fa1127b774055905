// Stands in for Android.Widget.AdapterView, GridView, IListAdapter, BaseAdapter and BaseAdapter<T>
// (Mono.Android): lists whose rows an adapter makes. Setting the adapter, or NotifyDataSetChanged, asks the
// adapter for every row's view at once (there is no scrolling window to fill).
using System;
using Android.Content;
using Android.Views;

namespace Android.Widget
{
    /// <summary>
    /// Gives a list its rows.
    /// </summary>
    public interface IListAdapter : Android.Runtime.IJavaObject
    {
        int Count { get; }

        long GetItemId(int position);

        View GetView(int position, View convertView, ViewGroup parent);
    }

    /// <summary>
    /// The common base of adapters.
    /// </summary>
    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter
    {
        /// <summary>
        /// Raised by NotifyDataSetChanged so the lists showing this adapter rebuild their rows.
        /// </summary>
        internal event EventHandler Changed;

        public abstract int Count { get; }

        public abstract long GetItemId(int position);

        public abstract View GetView(int position, View convertView, ViewGroup parent);

        public virtual void NotifyDataSetChanged()
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// An adapter over items of type T.
    /// </summary>
    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }
    }

    /// <summary>
    /// A view group whose children are the rows an adapter gives.
    /// </summary>
    public abstract class AdapterView : ViewGroup, AndroidStandIn.IRowList
    {
        IListAdapter _adapter;

        protected AdapterView(Context context) : base(context)
        {
        }

        public IListAdapter Adapter
        {
            get => _adapter;
            set
            {
                if (_adapter is BaseAdapter oldAdapter)
                {
                    oldAdapter.Changed -= OnAdapterChanged;
                }

                _adapter = value;
                if (_adapter is BaseAdapter newAdapter)
                {
                    newAdapter.Changed += OnAdapterChanged;
                }

                Fill(false);
            }
        }

        public event EventHandler<ItemClickEventArgs> ItemClick;

        int AndroidStandIn.IRowList.RowCount => ChildCount;

        View AndroidStandIn.IRowList.GetRow(int position) => GetChildAt(position);

        /// <summary>
        /// A tap on a row raises ItemClick with its position.
        /// </summary>
        void AndroidStandIn.IRowList.TapRow(int position)
        {
            var row = GetChildAt(position);
            if (row == null)
            {
                throw new ArgumentOutOfRangeException(nameof(position), "the list has " + ChildCount + " rows");
            }

            ItemClick?.Invoke(this, new ItemClickEventArgs(this, row, position, _adapter.GetItemId(position)));
        }

        void OnAdapterChanged(object sender, EventArgs e)
        {
            Fill(true);
        }

        /// <summary>
        /// Asks the adapter for every row, handing back the old row view for reuse.
        /// </summary>
        void Fill(bool reuse)
        {
            var old = new View[ChildCount];
            for (var i = 0; i < old.Length; i++)
            {
                old[i] = GetChildAt(i);
            }

            RemoveAllViews();
            if (_adapter == null)
            {
                return;
            }

            for (var i = 0; i < _adapter.Count; i++)
            {
                var row = _adapter.GetView(i, reuse && i < old.Length ? old[i] : null, this);
                if (row != null)
                {
                    if (row.Parent is ViewGroup parent)
                    {
                        parent.RemoveView(row);
                    }

                    AddView(row);
                }
            }
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            public AdapterView Parent { get; }

            public View View { get; }

            public int Position { get; }

            public long Id { get; }
        }
    }

    /// <summary>
    /// Shows the adapter's rows in a grid.
    /// </summary>
    public class GridView : AdapterView
    {
        public GridView(Context context) : base(context)
        {
        }

        internal int ColumnWidth { get; private set; }

        public void SetColumnWidth(int columnWidth)
        {
            ColumnWidth = columnWidth;
        }
    }
}
