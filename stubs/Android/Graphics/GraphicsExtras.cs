// Stands in for the parts of Android.Graphics (Mono.Android) beyond what the core of the stand-in declares:
// the named colours and Color.ParseColor, Typeface.CreateFromAsset and BitmapFactory. Nothing is drawn, so a
// typeface only names its font file and a bitmap only knows its image format.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Android.Content.Res;

namespace Android.Graphics
{
    public partial struct Color
    {
        /// <summary>
        /// The colour names Color.ParseColor knows, as Android's list has them.
        /// </summary>
        static readonly Dictionary<string, uint> Names = new Dictionary<string, uint>
        {
            ["black"] = 0xFF000000, ["darkgray"] = 0xFF444444, ["gray"] = 0xFF888888, ["lightgray"] = 0xFFCCCCCC,
            ["white"] = 0xFFFFFFFF, ["red"] = 0xFFFF0000, ["green"] = 0xFF00FF00, ["blue"] = 0xFF0000FF,
            ["yellow"] = 0xFFFFFF00, ["cyan"] = 0xFF00FFFF, ["magenta"] = 0xFFFF00FF, ["aqua"] = 0xFF00FFFF,
            ["fuchsia"] = 0xFFFF00FF, ["darkgrey"] = 0xFF444444, ["grey"] = 0xFF888888, ["lightgrey"] = 0xFFCCCCCC,
            ["lime"] = 0xFF00FF00, ["maroon"] = 0xFF800000, ["navy"] = 0xFF000080, ["olive"] = 0xFF808000,
            ["purple"] = 0xFF800080, ["silver"] = 0xFFC0C0C0, ["teal"] = 0xFF008080
        };

        public static Color Black => new Color(unchecked((int)0xFF000000));

        public static Color White => new Color(unchecked((int)0xFFFFFFFF));

        public static Color Red => new Color(unchecked((int)0xFFFF0000));

        public static Color Goldenrod => new Color(unchecked((int)0xFFDAA520));

        /// <summary>
        /// Parses #RRGGBB, #AARRGGBB or a colour name; anything else is an unknown colour.
        /// </summary>
        public static Color ParseColor(string colorString)
        {
            if (colorString != null && colorString.StartsWith("#", StringComparison.Ordinal)
                && (colorString.Length == 7 || colorString.Length == 9)
                && uint.TryParse(colorString.Substring(1), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out var argb))
            {
                return new Color(unchecked((int)(colorString.Length == 7 ? argb | 0xFF000000 : argb)));
            }

            if (colorString != null && Names.TryGetValue(colorString.ToLowerInvariant(), out var named))
            {
                return new Color(unchecked((int)named));
            }

            throw new ArgumentException("Unknown color");
        }
    }

    public partial class Typeface
    {
        internal Typeface(string source)
        {
            Source = source;
        }

        /// <summary>
        /// The font file the typeface comes from.
        /// </summary>
        internal string Source { get; }

        /// <summary>
        /// A typeface from a font file in the app's Assets folder (fonts are not rendered here, so the
        /// file is named, not read).
        /// </summary>
        public static Typeface CreateFromAsset(AssetManager mgr, string path)
        {
            if (mgr == null || path == null)
            {
                throw new ArgumentNullException(mgr == null ? nameof(mgr) : nameof(path));
            }

            return new Typeface("asset:" + path);
        }
    }

    public sealed partial class Bitmap
    {
        internal Bitmap(string format)
        {
            Format = format;
        }

        /// <summary>
        /// The format of the decoded image (png, jpeg, gif, webp, bmp).
        /// </summary>
        internal string Format { get; }

        public override string ToString()
        {
            return "bitmap (" + Format + ")";
        }
    }

    /// <summary>
    /// Decodes images.
    /// </summary>
    public static class BitmapFactory
    {
        /// <summary>
        /// Reads an image from the stream; null when the data is not an image format Android decodes.
        /// </summary>
        public static Bitmap DecodeStream(Stream stream)
        {
            if (stream == null)
            {
                return null;
            }

            var head = new byte[12];
            var read = 0;
            int n;
            while (read < head.Length && (n = stream.Read(head, read, head.Length - read)) > 0)
            {
                read += n;
            }

            string format = null;
            if (read >= 8 && head[0] == 0x89 && head[1] == (byte)'P' && head[2] == (byte)'N' && head[3] == (byte)'G')
            {
                format = "png";
            }
            else if (read >= 3 && head[0] == 0xFF && head[1] == 0xD8 && head[2] == 0xFF)
            {
                format = "jpeg";
            }
            else if (read >= 6 && head[0] == (byte)'G' && head[1] == (byte)'I' && head[2] == (byte)'F')
            {
                format = "gif";
            }
            else if (read >= 12 && head[0] == (byte)'R' && head[1] == (byte)'I' && head[8] == (byte)'W' && head[9] == (byte)'E' && head[10] == (byte)'B' && head[11] == (byte)'P')
            {
                format = "webp";
            }
            else if (read >= 2 && head[0] == (byte)'B' && head[1] == (byte)'M')
            {
                format = "bmp";
            }

            return format == null ? null : new Bitmap(format);
        }
    }
}
