// Stands in for Android.Views.ViewGroup and its LayoutParams (Mono.Android): a view that holds child views.
using System.Collections.Generic;
using Android.Content;

namespace Android.Views
{
    /// <summary>
    /// A view containing other views.
    /// </summary>
    public abstract partial class ViewGroup : View, IViewParent
    {
        readonly List<View> _children = new List<View>();

        protected ViewGroup(Context context) : base(context)
        {
        }

        protected ViewGroup(Context context, Android.Util.IAttributeSet attrs) : base(context)
        {
        }

        IViewParent IViewParent.Parent => Parent;

        public int ChildCount => _children.Count;

        /// <summary>
        /// The children in order, for the stand-in's screen printing.
        /// </summary>
        internal IReadOnlyList<View> Children => _children;

        public View GetChildAt(int index)
        {
            return index >= 0 && index < _children.Count ? _children[index] : null;
        }

        public virtual void AddView(View child)
        {
            AddView(child, -1);
        }

        public virtual void AddView(View child, int index)
        {
            CheckThread();
            if (child.Parent != null)
            {
                throw new System.InvalidOperationException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            }

            child.Parent = this;
            child.LayoutParameters = child.LayoutParameters ?? DefaultLayoutParams();
            // Any index outside 0..ChildCount, not only -1, appends the child in this stub,
            // whereas Android throws IndexOutOfBoundsException for an index past the end.
            if (index < 0 || index > _children.Count)
            {
                _children.Add(child);
            }
            else
            {
                _children.Insert(index, child);
            }
        }

        public virtual void AddView(View child, LayoutParams @params)
        {
            child.LayoutParameters = @params;
            AddView(child, -1);
        }

        public virtual void RemoveView(View view)
        {
            CheckThread();
            if (_children.Remove(view))
            {
                view.Parent = null;
            }
        }

        public virtual void RemoveAllViews()
        {
            CheckThread();
            foreach (var child in _children)
            {
                child.Parent = null;
            }

            _children.Clear();
        }

        /// <summary>
        /// This stub ignores the flag, while Android keeps it and uses it when drawing to decide
        /// whether children are clipped to the group's bounds.
        /// </summary>
        public void SetClipChildren(bool clipChildren)
        {
        }

        /// <summary>
        /// This stub ignores the flag, while Android keeps it to decide whether children are
        /// clipped to the padding area when drawn.
        /// </summary>
        public void SetClipToPadding(bool clipToPadding)
        {
        }

        internal void MoveToEnd(View child)
        {
            if (_children.Remove(child))
            {
                _children.Add(child);
            }
        }

        internal override View FindViewTraversal(int id)
        {
            var found = base.FindViewTraversal(id);
            if (found != null)
            {
                return found;
            }

            foreach (var child in _children)
            {
                found = child.FindViewTraversal(id);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }

        /// <summary>
        /// Wrap-content size of a group: its shown children stacked in a column (or a row for a
        /// horizontal layout).
        /// </summary>
        internal override int WrapSize(bool width)
        {
            var stacked = StacksHorizontally == width;
            var size = 0;
            foreach (var child in _children)
            {
                if (child.Visibility == ViewStates.Gone)
                {
                    continue;
                }

                var childSize = child.MeasureSize(width);
                size = stacked ? size + childSize : System.Math.Max(size, childSize);
            }

            return size;
        }

        internal virtual bool StacksHorizontally => false;

        /// <summary>
        /// The layout parameters a child added without any gets.
        /// </summary>
        internal virtual LayoutParams DefaultLayoutParams()
        {
            return new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
        }

        /// <summary>
        /// How a child is sized and placed in its parent.
        /// </summary>
        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;

            public const int FillParent = -1;

            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }

            public int Height { get; set; }
        }

        /// <summary>
        /// Layout parameters with margins.
        /// </summary>
        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height)
            {
            }

            public int LeftMargin { get; set; }

            public int TopMargin { get; set; }

            public int RightMargin { get; set; }

            public int BottomMargin { get; set; }

            public void SetMargins(int left, int top, int right, int bottom)
            {
                LeftMargin = left;
                TopMargin = top;
                RightMargin = right;
                BottomMargin = bottom;
            }
        }
    }
}
