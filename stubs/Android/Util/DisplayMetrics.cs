// Stands in for Android.Util.DisplayMetrics and ComplexUnitType (Mono.Android). Created by the core part of the
// stand-in (Resources.DisplayMetrics, TextView.SetTextSize); the other part may extend them.
namespace Android.Util
{
    /// <summary>
    /// The size and density of the display.
    /// </summary>
    public partial class DisplayMetrics : Java.Lang.Object
    {
        public int WidthPixels { get; set; }

        public int HeightPixels { get; set; }

        public float Density { get; set; }

        public float ScaledDensity { get; set; }
    }

    /// <summary>
    /// Units of a dimension value.
    /// </summary>
    public enum ComplexUnitType
    {
        Px = 0,
        Dip = 1,
        Sp = 2,
        Pt = 3,
        In = 4,
        Mm = 5,
        Sip = 2
    }
}
