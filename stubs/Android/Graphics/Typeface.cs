// Stands in for Android.Graphics.Typeface, TypefaceStyle and PaintFlags (Mono.Android). Created by the core
// part of the stand-in (TextView takes them); the other part extends Typeface (CreateFromAsset).
using System;

namespace Android.Graphics
{
    /// <summary>
    /// A font face with a style.
    /// </summary>
    public partial class Typeface : Java.Lang.Object
    {
    }

    /// <summary>
    /// The style of a typeface.
    /// </summary>
    public enum TypefaceStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        BoldItalic = 3
    }

    /// <summary>
    /// Flags of the paint that draws a text.
    /// </summary>
    [Flags]
    public enum PaintFlags
    {
        AntiAlias = 1,
        UnderlineText = 8,
        StrikeThruText = 16
    }
}
