// Stands in for Android.Views.View (Mono.Android): a node of the view tree with an id, visibility,
// enabled state, size, click events and layout parameters. Nothing is drawn; the stand-in device prints
// the tree as text and delivers taps to it. Partial: the animation part of the stand-in adds StartAnimation.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using AndroidStandIn;

namespace Android.Views
{
    /// <summary>
    /// The basic building block of a screen.
    /// </summary>
    public partial class View : Java.Lang.Object
    {
        ViewStates _visibility = ViewStates.Visible;
        bool _clickable;
        IOnClickListener _clickListener;
        EventHandler _click;
        EventHandler<LongClickEventArgs> _longClick;
        ViewTreeObserver _treeObserver;

        public View(Context context)
        {
            Context = context;
        }

        public View(Context context, Android.Util.IAttributeSet attrs) : this(context)
        {
        }

        public Context Context { get; }

        public int Id { get; set; } = NoId;

        public const int NoId = -1;

        public IViewParent Parent { get; internal set; }

        public Java.Lang.Object Tag { get; set; }

        public virtual bool Enabled { get; set; } = true;

        public bool Clickable
        {
            get => _clickable;
            set => _clickable = value;
        }

        public bool LongClickable { get; set; }

        public bool Focusable { get; set; }

        public bool ClipToOutline { get; set; }

        public float Alpha { get; set; } = 1f;

        /// <summary>
        /// The horizontal position: there is no layout pass, so the view sits at 0 plus its translation.
        /// </summary>
        public float X
        {
            get => TranslationX;
            set => TranslationX = value;
        }

        public float Y
        {
            get => TranslationY;
            set => TranslationY = value;
        }

        public float TranslationX { get; set; }

        public float TranslationY { get; set; }

        public float ScaleX { get; set; } = 1f;

        public float ScaleY { get; set; } = 1f;

        public int ScrollX { get; protected set; }

        public int ScrollY { get; protected set; }

        public ViewStates Visibility
        {
            get => _visibility;
            set
            {
                CheckThread();
                var changed = _visibility != value;
                _visibility = value;
                if (changed && IsAttached)
                {
                    // Showing or hiding a view lays its window out again after the current work.
                    Device.Loop.Post(ViewTreeObserver.RaiseGlobalLayout);
                }
            }
        }

        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        public Drawable Background { get; set; }

        public IBinder WindowToken => IsAttached ? Device.WindowToken : null;

        /// <summary>
        /// A view in a screen's window may only be changed on the UI thread, as on Android.
        /// </summary>
        internal void CheckThread()
        {
            if (!Device.Loop.IsOnThread && IsAttached)
            {
                throw new InvalidOperationException("Only the original thread that created a view hierarchy can touch its views.");
            }
        }

        internal bool IsAttached
        {
            get
            {
                View v = this;
                while (v.Parent is View p)
                {
                    v = p;
                }

                return v.Id == Android.Resource.Id.Content && v is Android.Widget.FrameLayout;
            }
        }

        /// <summary>
        /// The laid-out width: a fixed size from the layout parameters, the parent's width for
        /// match_parent (the screen's for the window), else the measured width.
        /// </summary>
        public int Width => LayoutSize(true);

        public int Height => LayoutSize(false);

        public int MeasuredWidth { get; private set; }

        public int MeasuredHeight { get; private set; }

        /// <summary>
        /// The observer of the view's tree: the one of its window (the root view of the tree it is in).
        /// </summary>
        public ViewTreeObserver ViewTreeObserver
        {
            get
            {
                var root = this;
                while (root.Parent is View parent)
                {
                    root = parent;
                }

                return root._treeObserver ?? (root._treeObserver = new ViewTreeObserver());
            }
        }

        public event EventHandler Click
        {
            add
            {
                _click += value;
                _clickable = true;
            }
            remove => _click -= value;
        }

        public event EventHandler<LongClickEventArgs> LongClick
        {
            add
            {
                _longClick += value;
                LongClickable = true;
            }
            remove => _longClick -= value;
        }

        public event EventHandler<ScrollChangeEventArgs> ScrollChange;

        /// <summary>
        /// True when a tap on this view does something: it has a click handler or listener.
        /// </summary>
        internal virtual bool HandlesClick => _click != null || _clickListener != null;

        internal bool HandlesLongClick => _longClick != null;

        public void SetOnClickListener(IOnClickListener l)
        {
            _clickListener = l;
            _clickable = true;
        }

        /// <summary>
        /// Raises the click: the Click handlers and the click listener.
        /// </summary>
        public virtual bool PerformClick()
        {
            var handled = HandlesClick;
            _click?.Invoke(this, EventArgs.Empty);
            _clickListener?.OnClick(this);
            return handled;
        }

        public bool PerformLongClick()
        {
            var args = new LongClickEventArgs(true);
            _longClick?.Invoke(this, args);
            return _longClick != null && args.Handled;
        }

        public T FindViewById<T>(int id) where T : View
        {
            return (T)FindViewTraversal(id);
        }

        public View FindViewById(int id)
        {
            return FindViewTraversal(id);
        }

        internal virtual View FindViewTraversal(int id)
        {
            return id == Id && id != NoId ? this : null;
        }

        public void SetBackgroundColor(Color color)
        {
            Background = new ColorDrawableSource(color);
        }

        public void SetBackgroundResource(int resid)
        {
            Background = resid == 0 ? null : Context.Resources.GetDrawable(resid);
        }

        public void SetBackgroundDrawable(Drawable d)
        {
            Background = d;
        }

        /// <summary>
        /// Padding changes no text of the screen; nothing is kept.
        /// </summary>
        public virtual void SetPadding(int left, int top, int right, int bottom)
        {
        }

        public void RequestLayout()
        {
        }

        /// <summary>
        /// Gives this view the input focus of its screen.
        /// </summary>
        public bool RequestFocus()
        {
            if (Device.ActivityOf(this) is Android.App.Activity activity)
            {
                var previous = activity.Focus;
                activity.Focus = this;
                if (previous != this)
                {
                    previous?.FocusMoved(false);
                    FocusMoved(true);
                }

                return true;
            }

            return false;
        }

        public bool RequestFocusFromTouch()
        {
            return RequestFocus();
        }

        public void ClearFocus()
        {
            if (Device.ActivityOf(this) is Android.App.Activity activity && activity.Focus == this)
            {
                activity.Focus = null;
                FocusMoved(false);
            }
        }

        /// <summary>
        /// Called when the view gains or loses its screen's input focus; views that report it override this.
        /// </summary>
        internal virtual void FocusMoved(bool hasFocus)
        {
        }

        /// <summary>
        /// Moves the view to the end of its parent's children, so it is drawn on top.
        /// </summary>
        public void BringToFront()
        {
            if (Parent is ViewGroup group)
            {
                group.MoveToEnd(this);
            }
        }

        /// <summary>
        /// Measures the view: a fixed size from the layout parameters, else the wrap-content size
        /// (a group: the sum of its shown children in a column; a leaf: one text line when it shows text).
        /// </summary>
        public void Measure(int widthMeasureSpec, int heightMeasureSpec)
        {
            MeasuredWidth = MeasureSize(true);
            MeasuredHeight = MeasureSize(false);
        }

        public void GetLocationInWindow(int[] outLocation)
        {
            var x = 0f;
            var y = 0f;
            for (View v = this; v != null; v = v.Parent as View)
            {
                x += v.X;
                y += v.Y;
            }

            outLocation[0] = (int)x;
            outLocation[1] = (int)y;
        }

        public virtual bool OnTouchEvent(MotionEvent e)
        {
            return false;
        }

        /// <summary>
        /// Scrolls the view's content to a position and raises ScrollChange and the tree's ScrollChanged.
        /// </summary>
        public virtual void ScrollTo(int x, int y)
        {
            var oldX = ScrollX;
            var oldY = ScrollY;
            ScrollX = x;
            ScrollY = y;
            if (oldX != x || oldY != y)
            {
                ScrollChange?.Invoke(this, new ScrollChangeEventArgs(ScrollX, ScrollY, oldX, oldY));
                ViewTreeObserver.RaiseScrollChanged();
            }
        }

        internal virtual int MeasureSize(bool width)
        {
            var fixedSize = width ? LayoutParameters?.Width ?? -2 : LayoutParameters?.Height ?? -2;
            if (fixedSize >= 0)
            {
                return fixedSize;
            }

            return WrapSize(width);
        }

        /// <summary>
        /// The wrap-content size of the view's own content.
        /// </summary>
        internal virtual int WrapSize(bool width)
        {
            return 0;
        }

        int LayoutSize(bool width)
        {
            if (_visibility == ViewStates.Gone)
            {
                return 0;
            }

            var size = width ? LayoutParameters?.Width ?? -2 : LayoutParameters?.Height ?? -2;
            if (size >= 0)
            {
                return size;
            }

            if (size == ViewGroup.LayoutParams.MatchParent || Parent == null)
            {
                if (Parent is View parent)
                {
                    return parent.LayoutSize(width);
                }

                var metrics = Device.Resources.DisplayMetrics;
                return width ? metrics.WidthPixels : metrics.HeightPixels;
            }

            return MeasureSize(width);
        }

        /// <summary>
        /// Receives clicks of a view.
        /// </summary>
        public interface IOnClickListener : Android.Runtime.IJavaObject
        {
            void OnClick(View v);
        }

        public class FocusChangeEventArgs : EventArgs
        {
            public FocusChangeEventArgs(bool hasFocus)
            {
                HasFocus = hasFocus;
            }

            public bool HasFocus { get; }
        }

        public class LongClickEventArgs : EventArgs
        {
            public LongClickEventArgs(bool handled)
            {
                Handled = handled;
            }

            public bool Handled { get; set; }
        }

        public class ScrollChangeEventArgs : EventArgs
        {
            public ScrollChangeEventArgs(int scrollX, int scrollY, int oldScrollX, int oldScrollY)
            {
                ScrollX = scrollX;
                ScrollY = scrollY;
                OldScrollX = oldScrollX;
                OldScrollY = oldScrollY;
            }

            public int ScrollX { get; }

            public int ScrollY { get; }

            public int OldScrollX { get; }

            public int OldScrollY { get; }
        }

        /// <summary>
        /// A solid colour set by SetBackgroundColor.
        /// </summary>
        sealed class ColorDrawableSource : Drawable
        {
            public ColorDrawableSource(Color color)
            {
                Source = color.ToString();
            }
        }
    }

    /// <summary>
    /// The parent of a view in the tree.
    /// </summary>
    public interface IViewParent : Android.Runtime.IJavaObject
    {
        IViewParent Parent { get; }
    }

    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8
    }

    /// <summary>
    /// Notifies global changes of the view tree; here the scroll of a view and the layout after a
    /// view was shown or hidden.
    /// </summary>
    public sealed class ViewTreeObserver : Java.Lang.Object
    {
        internal ViewTreeObserver()
        {
        }

        public event EventHandler ScrollChanged;

        public event EventHandler GlobalLayout;

        internal void RaiseGlobalLayout()
        {
            GlobalLayout?.Invoke(this, EventArgs.Empty);
        }

        internal void RaiseScrollChanged()
        {
            ScrollChanged?.Invoke(this, EventArgs.Empty);
        }

        public interface IOnScrollChangedListener : Android.Runtime.IJavaObject
        {
            void OnScrollChanged();
        }
    }

    /// <summary>
    /// A touch event (the stand-in has no touch screen; the host's taps become clicks).
    /// </summary>
    public sealed class MotionEvent : Java.Lang.Object
    {
        internal MotionEvent()
        {
        }
    }

    /// <summary>
    /// Detects pinch gestures from touch events (no touch screen here: it sees none).
    /// </summary>
    public class ScaleGestureDetector : Java.Lang.Object
    {
        internal ScaleGestureDetector()
        {
        }

        public virtual bool OnTouchEvent(MotionEvent e)
        {
            return false;
        }
    }

    /// <summary>
    /// Thrown when a layout cannot be inflated.
    /// </summary>
    public class InflateException : Exception
    {
        public InflateException(string message, Exception innerException = null) : base(message, innerException)
        {
        }
    }
}
