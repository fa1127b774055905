// Stands in for Android.Widget.ImageView (Mono.Android): a view that shows an image. It keeps what it
// shows (a resource name, a drawable or a URI) so the screen text can name it.
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;

namespace Android.Widget
{
    /// <summary>
    /// Shows an image.
    /// </summary>
    public partial class ImageView : View
    {
        public ImageView(Context context) : base(context)
        {
        }

        public ImageView(Context context, Android.Util.IAttributeSet attrs) : base(context)
        {
        }

        public Drawable Drawable { get; private set; }

        /// <summary>
        /// What the view shows, for the screen text.
        /// </summary>
        internal string ImageSource { get; set; }

        public void SetImageResource(int resId)
        {
            Drawable = resId == 0 ? null : Context.Resources.GetDrawable(resId);
            ImageSource = Drawable?.ToString();
        }

        public virtual void SetImageDrawable(Drawable drawable)
        {
            Drawable = drawable;
            ImageSource = drawable?.ToString();
        }

        public void SetImageURI(Android.Net.Uri uri)
        {
            Drawable = null;
            ImageSource = uri?.ToString();
        }
    }
}
