// Stands in for Android.Widget.RemoteViews (Mono.Android): a layout shown in another process (a
// notification). Here it is inflated at once and the set calls are applied to its views.
using Android.Graphics;
using Android.Views;
using AndroidStandIn;

namespace Android.Widget
{
    /// <summary>
    /// A view tree described by a layout and changes to it.
    /// </summary>
    public class RemoteViews : Java.Lang.Object
    {
        public RemoteViews(string packageName, int layoutId)
        {
            View = LayoutInflater.From(Device.Application).Inflate(layoutId, null);
        }

        /// <summary>
        /// The inflated layout, for the screen text.
        /// </summary>
        internal View View { get; }

        public void SetTextViewText(int viewId, string text)
        {
            View.FindViewById<TextView>(viewId).Text = text;
        }

        public void SetImageViewBitmap(int viewId, Bitmap bitmap)
        {
            View.FindViewById<ImageView>(viewId).ImageSource = bitmap == null ? null : "bitmap";
        }
    }
}
