// Stands in for Android.Graphics.Drawables.Drawable (Mono.Android): something that can be drawn. Created by
// the core part of the stand-in (Resources.GetDrawable and View.Background use it); the other part extends it.
namespace Android.Graphics.Drawables
{
    /// <summary>
    /// A drawable; here it only remembers what it shows (a resource name or a colour).
    /// </summary>
    public abstract partial class Drawable : Java.Lang.Object
    {
        /// <summary>
        /// What the drawable shows, for the text screen (e.g. "@drawable/basket").
        /// </summary>
        internal string Source { get; set; }

        public override string ToString()
        {
            return Source ?? base.ToString();
        }
    }
}
