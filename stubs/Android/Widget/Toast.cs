// Stands in for Android.Widget.Toast and ToastLength (Mono.Android): a short message over the screen. A shown
// toast is kept by the stand-in device until the next user action, so the host can print it.
using Android.Content;
using Android.Views;
using AndroidStandIn;

namespace Android.Widget
{
    /// <summary>
    /// A brief message: a text, or a custom view.
    /// </summary>
    public class Toast : Java.Lang.Object
    {
        public Toast(Context context)
        {
            Context = context;
        }

        internal Context Context { get; }

        internal string Text { get; private set; }

        public View View { get; set; }

        public ToastLength Duration { get; set; }

        public static Toast MakeText(Context context, string text, ToastLength duration)
        {
            return new Toast(context) { Text = text, Duration = duration };
        }

        public static Toast MakeText(Context context, int resId, ToastLength duration)
        {
            return MakeText(context, context.Resources.GetString(resId), duration);
        }

        /// <summary>
        /// Where the toast appears on the screen (kept; the screen text does not place it).
        /// </summary>
        public void SetGravity(GravityFlags gravity, int xOffset, int yOffset)
        {
            Gravity = gravity;
        }

        internal GravityFlags Gravity { get; private set; }

        public void Show()
        {
            Device.ShowToast(this);
        }
    }

    public enum ToastLength
    {
        Short = 0,
        Long = 1
    }
}
