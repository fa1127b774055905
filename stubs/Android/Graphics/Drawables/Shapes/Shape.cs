// Stands in for Android.Graphics.Drawables.Shapes (Mono.Android), which the app only imports: the namespace
// holds its Shape base class, with none of its members (none is used).
namespace Android.Graphics.Drawables.Shapes
{
    /// <summary>
    /// A geometric shape a ShapeDrawable draws.
    /// </summary>
    public abstract class Shape : Java.Lang.Object
    {
        private protected Shape()
        {
        }
    }
}
