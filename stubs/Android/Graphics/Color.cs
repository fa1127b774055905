// Stands in for Android.Graphics.Color (Mono.Android): an ARGB colour value. Created by the core part of
// the stand-in (Resources.GetColor and TextView.SetTextColor return and take it); the other part extends it.
namespace Android.Graphics
{
    /// <summary>
    /// A 32-bit ARGB colour.
    /// </summary>
    public partial struct Color
    {
        readonly int _argb;

        public Color(int argb)
        {
            _argb = argb;
        }

        public byte A => (byte)((uint)_argb >> 24);

        public byte R => (byte)(_argb >> 16);

        public byte G => (byte)(_argb >> 8);

        public byte B => (byte)_argb;

        public int ToArgb()
        {
            return _argb;
        }

        public static explicit operator int(Color color)
        {
            return color._argb;
        }

        public override string ToString()
        {
            return "#" + ((uint)_argb).ToString("X8");
        }
    }
}
