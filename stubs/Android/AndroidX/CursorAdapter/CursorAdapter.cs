// Stands in for AndroidX.CursorAdapter.Widget.CursorAdapter and SimpleCursorAdapter
// (Xamarin.AndroidX.CursorAdapter): adapters whose rows are a cursor's rows. SimpleCursorAdapter inflates a
// layout per row and puts the named columns into the text views with the given ids.
using Android.Content;
using Android.Database;
using Android.Views;
using Android.Widget;

namespace AndroidX.CursorAdapter.Widget
{
    /// <summary>
    /// An adapter over the rows of a cursor.
    /// </summary>
    public abstract class CursorAdapter : BaseAdapter
    {
        private protected CursorAdapter(Context context, ICursor cursor)
        {
            Context = context;
            Cursor = cursor;
        }

        internal Context Context { get; }

        internal ICursor Cursor { get; private set; }

        public override int Count => Cursor?.Count ?? 0;

        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// Makes the row view of a position from the cursor's row there.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            if (Cursor == null || !Cursor.MoveToPosition(position))
            {
                throw new System.InvalidOperationException("couldn't move cursor to position " + position);
            }

            var view = convertView ?? NewView(parent);
            BindView(view, Cursor);
            return view;
        }

        /// <summary>
        /// Puts in a new cursor and returns the old one (not closed); the lists showing the adapter
        /// rebuild their rows.
        /// </summary>
        public virtual ICursor SwapCursor(ICursor newCursor)
        {
            var old = Cursor;
            Cursor = newCursor;
            NotifyDataSetChanged();
            return old;
        }

        private protected abstract View NewView(ViewGroup parent);

        private protected abstract void BindView(View view, ICursor cursor);
    }

    /// <summary>
    /// Shows columns of a cursor's rows in text views of a row layout.
    /// </summary>
    public class SimpleCursorAdapter : CursorAdapter
    {
        readonly int _layout;
        readonly string[] _from;
        readonly int[] _to;

        public SimpleCursorAdapter(Context context, int layout, ICursor c, string[] from, int[] to, int flags) : base(context, c)
        {
            _layout = layout;
            _from = from;
            _to = to;
        }

        private protected override View NewView(ViewGroup parent)
        {
            return LayoutInflater.From(Context).Inflate(_layout, parent, false);
        }

        /// <summary>
        /// Column from[i] of the row goes into the text view with id to[i].
        /// </summary>
        private protected override void BindView(View view, ICursor cursor)
        {
            for (var i = 0; i < _to.Length; i++)
            {
                var column = cursor.GetColumnIndex(_from[i]);
                if (column < 0)
                {
                    throw new System.ArgumentException("column '" + _from[i] + "' does not exist");
                }

                if (view.FindViewById(_to[i]) is TextView text)
                {
                    text.Text = cursor.GetString(column) ?? "";
                }
            }
        }
    }
}
