// Stands in for AndroidX.RecyclerView.Widget (Xamarin.AndroidX.RecyclerView): RecyclerView with its Adapter,
// ViewHolder and layout managers. Setting the adapter, the layout manager or NotifyDataSetChanged schedules a
// layout pass on the UI thread (as Android does), which creates and binds a holder for every item at once
// (there is no scrolling window to fill) and puts the item views in the RecyclerView as its children, so the
// stand-in device lists them as rows.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using AndroidStandIn;

namespace AndroidX.RecyclerView.Widget
{
    /// <summary>
    /// A list whose rows an adapter makes and binds.
    /// </summary>
    public class RecyclerView : ViewGroup, IRowList
    {
        public const int NoPosition = -1;

        Adapter _adapter;
        LayoutManager _layout;
        bool _layoutPending;

        public RecyclerView(Context context) : base(context)
        {
        }

        public bool NestedScrollingEnabled { get; set; }

        public virtual void SetAdapter(Adapter adapter)
        {
            if (_adapter != null)
            {
                _adapter.Observers.Remove(this);
            }

            _adapter = adapter;
            if (_adapter != null)
            {
                _adapter.Observers.Add(this);
            }

            RequestLayoutPass();
        }

        public virtual void SetLayoutManager(LayoutManager layout)
        {
            _layout = layout;
            if (layout != null)
            {
                layout.List = this;
            }

            RequestLayoutPass();
        }

        /// <summary>
        /// Whether the rows go on past the shown part in a direction (negative: up, else down).
        /// The list shows its top, so it can scroll down while its rows are taller than it.
        /// </summary>
        public bool CanScrollVertically(int direction)
        {
            return direction < 0 ? ScrollY > 0 : ScrollY + Height < ContentHeight();
        }

        /// <summary>
        /// Scrolls the list so the row at the position is at its top: every row is laid out, so that is
        /// the height of the rows before it.
        /// </summary>
        public void ScrollToPosition(int position)
        {
            var offset = 0;
            for (var i = 0; i < position && i < ChildCount; i++)
            {
                offset += GetChildAt(i).MeasureSize(false);
            }

            ScrollTo(ScrollX, offset);
        }

        int IRowList.RowCount => ChildCount;

        View IRowList.GetRow(int position) => GetChildAt(position);

        /// <summary>
        /// A tap on a row goes to the row when it answers clicks, else to the first shown view in it
        /// that does (RecyclerView itself has no item click).
        /// </summary>
        void IRowList.TapRow(int position)
        {
            var row = GetChildAt(position) ?? throw new ActionException("the list has " + ChildCount + " rows");
            var target = Shown(row).FirstOrDefault(v => v.HandlesClick && v.Enabled)
                ?? throw new ActionException("row " + position + " does not answer a tap");
            target.PerformClick();
        }

        internal override bool StacksHorizontally => _layout is LinearLayoutManager linear && !(_layout is GridLayoutManager) && linear.Orientation == LinearLayoutManager.Horizontal;

        /// <summary>
        /// Schedules one layout pass on the UI thread for any number of changes before it.
        /// </summary>
        internal void RequestLayoutPass()
        {
            lock (this)
            {
                if (_layoutPending)
                {
                    return;
                }

                _layoutPending = true;
            }

            Device.Loop.Post(LayoutPass);
        }

        /// <summary>
        /// Replaces the rows: with an adapter and a layout manager, a new holder is created and bound
        /// for every item; without either, the list shows nothing.
        /// </summary>
        void LayoutPass()
        {
            lock (this)
            {
                _layoutPending = false;
            }

            RemoveAllViews();
            if (_adapter == null || _layout == null)
            {
                return;
            }

            var count = _adapter.ItemCount;
            for (var position = 0; position < count; position++)
            {
                var holder = _adapter.OnCreateViewHolder(this, 0);
                if (holder == null)
                {
                    throw new InvalidOperationException("OnCreateViewHolder returned null");
                }

                if (holder.ItemView.Parent != null)
                {
                    throw new InvalidOperationException("ViewHolder views must not be attached when created. Ensure that you are not passing 'true' to the attachToRoot parameter of LayoutInflater.inflate(..., boolean attachToRoot)");
                }

                holder.AdapterPosition = position;
                _adapter.OnBindViewHolder(holder, position);
                AddView(holder.ItemView);
            }
        }

        /// <summary>
        /// The height of all rows: stacked for a vertical list, one row for a horizontal one, and a row
        /// per span count for a grid.
        /// </summary>
        int ContentHeight()
        {
            var heights = new List<int>();
            for (var i = 0; i < ChildCount; i++)
            {
                var child = GetChildAt(i);
                heights.Add(child.Visibility == ViewStates.Gone ? 0 : child.MeasureSize(false));
            }

            if (heights.Count == 0)
            {
                return 0;
            }

            if (_layout is GridLayoutManager grid)
            {
                var span = Math.Max(1, grid.SpanCount);
                return heights.Select((h, i) => (h, i)).GroupBy(x => x.i / span).Sum(g => g.Max(x => x.h));
            }

            return StacksHorizontally ? heights.Max() : heights.Sum();
        }

        static IEnumerable<View> Shown(View view)
        {
            if (view.Visibility != ViewStates.Visible)
            {
                yield break;
            }

            yield return view;
            if (view is ViewGroup group)
            {
                for (var i = 0; i < group.ChildCount; i++)
                {
                    foreach (var shown in Shown(group.GetChildAt(i)))
                    {
                        yield return shown;
                    }
                }
            }
        }

        /// <summary>
        /// Makes and binds the holders of a list's items.
        /// </summary>
        public abstract class Adapter : Java.Lang.Object
        {
            /// <summary>
            /// The lists showing this adapter.
            /// </summary>
            internal List<RecyclerView> Observers { get; } = new List<RecyclerView>();

            public abstract int ItemCount { get; }

            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);

            public abstract void OnBindViewHolder(ViewHolder holder, int position);

            /// <summary>
            /// Tells the lists showing this adapter that its items changed: they rebuild their rows.
            /// </summary>
            public void NotifyDataSetChanged()
            {
                foreach (var list in Observers.ToList())
                {
                    list.RequestLayoutPass();
                }
            }

            /// <summary>
            /// Tells the lists showing this adapter that an item was inserted at the position: they
            /// rebuild their rows.
            /// </summary>
            public void NotifyItemInserted(int position)
            {
                NotifyDataSetChanged();
            }
        }

        /// <summary>
        /// Holds the view of one item.
        /// </summary>
        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView)
            {
                ItemView = itemView ?? throw new ArgumentException("itemView may not be null");
            }

            internal View ItemView { get; }

            /// <summary>
            /// The position the holder was last bound to, or NoPosition before its first bind.
            /// </summary>
            public int AdapterPosition { get; internal set; } = NoPosition;
        }

        /// <summary>
        /// Arranges a list's rows.
        /// </summary>
        public abstract class LayoutManager : Java.Lang.Object
        {
            internal RecyclerView List { get; set; }

            /// <summary>
            /// The row bound to the adapter position, or null when the list has no such row.
            /// </summary>
            public View FindViewByPosition(int position)
            {
                return List?.GetChildAt(position);
            }
        }
    }

    /// <summary>
    /// Arranges rows in a column or a row.
    /// </summary>
    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Horizontal = 0;

        public const int Vertical = 1;

        public LinearLayoutManager(Context context) : this(context, Vertical, false)
        {
        }

        public LinearLayoutManager(Context context, int orientation, bool reverseLayout)
        {
            Orientation = orientation;
            ReverseLayout = reverseLayout;
        }

        internal int Orientation { get; }

        internal bool ReverseLayout { get; }
    }

    /// <summary>
    /// Arranges rows in a grid of spanCount columns.
    /// </summary>
    public class GridLayoutManager : LinearLayoutManager
    {
        public GridLayoutManager(Context context, int spanCount) : base(context, Vertical, false)
        {
            SpanCount = spanCount;
        }

        internal int SpanCount { get; }
    }
}
