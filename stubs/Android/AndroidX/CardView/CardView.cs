// Stands in for AndroidX.CardView.Widget.CardView (Xamarin.AndroidX.CardView): a frame drawn as a card.
using Android.Content;
using Android.Widget;

namespace AndroidX.CardView.Widget
{
    /// <summary>
    /// A frame with rounded corners and a shadow (neither is drawn here).
    /// </summary>
    public class CardView : FrameLayout
    {
        public CardView(Context context) : base(context)
        {
        }
    }
}
