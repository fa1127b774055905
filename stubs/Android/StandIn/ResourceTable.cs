// Part of the Android stand-in's device (no Android counterpart): the app's resource table, built from
// its generated Resource class (ids and names) and its res folder (values*, layout, color, ...), as
// Android builds it from the APK's resources.arsc.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Util;

namespace AndroidStandIn
{
    /// <summary>
    /// Maps resource ids to names and reads the values of the res folder.
    /// </summary>
    internal sealed class ResourceTable
    {
        /// <summary>
        /// The res type of each nested class of the generated Resource class.
        /// </summary>
        static readonly Dictionary<string, string> ResTypes = new Dictionary<string, string>
        {
            ["Animation"] = "anim", ["Animator"] = "animator", ["Array"] = "array", ["Attribute"] = "attr",
            ["Boolean"] = "bool", ["Color"] = "color", ["Dimension"] = "dimen", ["Drawable"] = "drawable",
            ["Font"] = "font", ["Id"] = "id", ["Integer"] = "integer", ["Layout"] = "layout", ["Menu"] = "menu",
            ["Mipmap"] = "mipmap", ["Plurals"] = "plurals", ["Raw"] = "raw", ["String"] = "string",
            ["Style"] = "style", ["Xml"] = "xml"
        };

        /// <summary>
        /// Framework colours the res files may name as @android:color/x.
        /// </summary>
        static readonly Dictionary<string, int> FrameworkColors = new Dictionary<string, int>
        {
            ["white"] = unchecked((int)0xFFFFFFFF), ["black"] = unchecked((int)0xFF000000), ["transparent"] = 0
        };

        /// <summary>
        /// Builds two-way maps between the ids of the app's generated Resource class and their
        /// names, and reads values from the res folder's values folders and from layout and color
        /// files, picking among those folders by the configured locale.
        /// </summary>
        readonly Dictionary<int, (string Type, string Name)> _byId = new Dictionary<int, (string, string)>();
        readonly Dictionary<(string Type, string Name), int> _byName = new Dictionary<(string, string), int>();
        readonly Dictionary<(string Type, string Name), int> _byExactName = new Dictionary<(string, string), int>();
        readonly List<(string[] Qualifiers, Dictionary<(string Type, string Name), XElement> Values)> _values = new List<(string[], Dictionary<(string, string), XElement>)>();
        readonly string _resDirectory;

        public ResourceTable(Type resourceClass, string resDirectory)
        {
            _resDirectory = resDirectory;
            foreach (var nested in resourceClass.GetNestedTypes(BindingFlags.Public))
            {
                if (!ResTypes.TryGetValue(nested.Name, out var type))
                {
                    continue;
                }

                foreach (var field in nested.GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    if (field.FieldType != typeof(int))
                    {
                        continue;
                    }

                    var id = (int)field.GetValue(null);
                    _byId[id] = (type, field.Name);
                    _byName[(type, field.Name.ToLowerInvariant())] = id;
                    _byExactName[(type, field.Name)] = id;
                }
            }

            foreach (var dir in Directory.Exists(resDirectory) ? Directory.GetDirectories(resDirectory, "values*") : new string[0])
            {
                var values = new Dictionary<(string, string), XElement>();
                foreach (var file in Directory.GetFiles(dir, "*.xml"))
                {
                    foreach (var element in XDocument.Load(file).Root.Elements())
                    {
                        var name = (string)element.Attribute("name");
                        if (name == null)
                        {
                            continue;
                        }

                        var type = element.Name.LocalName == "item" ? (string)element.Attribute("type") : element.Name.LocalName;
                        values[(type, name.ToLowerInvariant())] = element;
                    }
                }

                _values.Add((Path.GetFileName(dir).Split('-').Skip(1).ToArray(), values));
            }

            // The display is fixed at 1080 by 1920 pixels with density 3, whereas Android reports
            // the metrics of the device's actual display.
            Metrics = new DisplayMetrics { WidthPixels = 1080, HeightPixels = 1920, Density = 3f, ScaledDensity = 3f };
            Configuration = new Configuration { Locale = Java.Util.Locale.Default };
        }

        public DisplayMetrics Metrics { get; }

        public Configuration Configuration { get; }

        /// <summary>
        /// The name of an id (the R.Id field name), or null when R has no id with that value.
        /// </summary>
        public string IdName(int id)
        {
            if (id == Android.Resource.Id.Text1)
            {
                return "android:text1";
            }

            return _byId.TryGetValue(id, out var entry) && entry.Type == "id" ? entry.Name : null;
        }

        /// <summary>
        /// The id of a named resource of a res type, or 0. Names differing only in case (ids ItemList and
        /// itemList) are different resources, as in aapt's R; file names are matched without case.
        /// </summary>
        public int Find(string type, string name)
        {
            if (_byExactName.TryGetValue((type, name), out var exact))
            {
                return exact;
            }

            return _byName.TryGetValue((type, name.ToLowerInvariant()), out var id) ? id : 0;
        }

        public string GetString(int id)
        {
            return Text(ValueOf(id, "string", "String"));
        }

        public int GetColor(int id)
        {
            var (type, name) = Entry(id, "Color");
            if (type != "color")
            {
                throw NotFound("Color", id);
            }

            return ParseColor(ColorValue(name) ?? throw NotFound("Color", id));
        }

        public float GetDimension(int id)
        {
            return ParseDimension(ValueOf(id, "dimen", "Dimension").Value.Trim());
        }

        public Drawable GetDrawable(int id)
        {
            var (type, name) = Entry(id, "Drawable");
            if (type != "drawable" && type != "mipmap" && type != "color")
            {
                throw NotFound("Drawable", id);
            }

            return new ResourceDrawable("@" + type + "/" + name);
        }

        public int GetIdentifier(string name, string defType, string defPackage)
        {
            if (defPackage == "android")
            {
                // Only android:id/text1 is known among framework resources; any other name in the
                // android package gives 0, unlike Android, which resolves every framework
                // resource.
                return name == "text1" && defType == "id" ? Android.Resource.Id.Text1 : 0;
            }

            return Find(defType, name);
        }

        /// <summary>
        /// The file of a layout (res/layout*/name.xml, matched without case as aapt lower-cases file names).
        /// </summary>
        public string LayoutFile(int id)
        {
            var (type, name) = Entry(id, "Layout");
            var file = type == "layout" ? ResFile("layout", name, ".xml") : null;
            return file ?? throw new Resources.NotFoundException("Resource ID #0x" + id.ToString("x") + " type #0x3 is not valid");
        }

        /// <summary>
        /// Resolves a layout attribute value: @string/x, @color/x, @dimen/x references, else the value.
        /// </summary>
        public string ResolveText(string value)
        {
            if (value != null && value.StartsWith("@string/", StringComparison.Ordinal))
            {
                var name = value.Substring(8);
                var id = Find("string", name);
                return id != 0 ? GetString(id) : throw new Resources.NotFoundException("No string resource named " + name);
            }

            return value == null ? null : Unescape(value, false);
        }

        /// <summary>
        /// A dimension in pixels: 12dp, 14sp, 3px, 2pt, 1in, 5mm or @dimen/x.
        /// </summary>
        public float ParseDimension(string value)
        {
            if (value.StartsWith("@dimen/", StringComparison.Ordinal))
            {
                return GetDimension(Find("dimen", value.Substring(7)));
            }

            var match = Regex.Match(value, @"^(-?[0-9.]+)\s*(dp|dip|sp|px|pt|in|mm)?$");
            if (!match.Success)
            {
                throw new FormatException("Not a dimension: " + value);
            }

            var number = float.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture);
            switch (match.Groups[2].Value)
            {
                case "dp":
                case "dip":
                    return number * Metrics.Density;
                case "sp":
                    return number * Metrics.ScaledDensity;
                case "pt":
                    // Points, inches and millimetres are converted at a constant 480 dots per
                    // inch, while Android uses the display's own xdpi, so a 2pt value gives 2 ×
                    // 480 / 72 ≈ 13.3 pixels here.
                    return number * 480f / 72f;
                case "in":
                    return number * 480f;
                case "mm":
                    return number * 480f / 25.4f;
                default:
                    return number;
            }
        }

        /// <summary>
        /// A colour: #RGB, #ARGB, #RRGGBB, #AARRGGBB, @color/x or @android:color/x.
        /// </summary>
        public int ParseColor(string value)
        {
            value = value.Trim();
            // Only white, black and transparent are known framework colours; any other
            // @android:color name reaches the hex check below and throws a FormatException,
            // whereas Android resolves every framework colour.
            if (value.StartsWith("@android:color/", StringComparison.Ordinal) && FrameworkColors.TryGetValue(value.Substring(15), out var framework))
            {
                return framework;
            }

            if (value.StartsWith("@color/", StringComparison.Ordinal))
            {
                return ParseColor(ColorValue(value.Substring(7)) ?? throw new Resources.NotFoundException("No color resource named " + value));
            }

            var hex = value.TrimStart('#');
            if (!value.StartsWith("#", StringComparison.Ordinal) || (hex.Length != 3 && hex.Length != 4 && hex.Length != 6 && hex.Length != 8))
            {
                throw new FormatException("Not a colour: " + value);
            }

            if (hex.Length <= 4)
            {
                hex = string.Concat(hex.Select(c => new string(c, 2)));
            }

            var argb = Convert.ToUInt32(hex, 16);
            return unchecked((int)(hex.Length == 6 ? argb | 0xFF000000 : argb));
        }

        (string Type, string Name) Entry(int id, string kind)
        {
            return _byId.TryGetValue(id, out var entry) ? entry : throw NotFound(kind, id);
        }

        static Resources.NotFoundException NotFound(string kind, int id)
        {
            return new Resources.NotFoundException(kind + " resource ID #0x" + id.ToString("x"));
        }

        /// <summary>
        /// The value element of a resource, from the values folder that best fits the configured language.
        /// </summary>
        XElement ValueOf(int id, string type, string kind)
        {
            var (entryType, name) = Entry(id, kind);
            if (entryType != type)
            {
                throw NotFound(kind, id);
            }

            return Lookup(type, name) ?? throw NotFound(kind, id);
        }

        XElement Lookup(string type, string name)
        {
            var key = (type, name.ToLowerInvariant());
            foreach (var (_, values) in Candidates())
            {
                if (values.TryGetValue(key, out var element))
                {
                    return element;
                }
            }

            return null;
        }

        /// <summary>
        /// The values folders that apply to this device, the best first: language and region, then
        /// language, then none. Folders for another language, night mode or landscape do not apply.
        /// </summary>
        IEnumerable<(string[] Qualifiers, Dictionary<(string Type, string Name), XElement> Values)> Candidates()
        {
            var language = Configuration.Locale?.Language ?? "";
            var region = "r" + (Configuration.Locale?.Country ?? "");
            return _values
                .Where(v => v.Qualifiers.All(q => q == language || q == region || Regex.IsMatch(q, @"^v\d+$") && int.Parse(q.Substring(1)) <= 29
                    || !Regex.IsMatch(q, @"^([a-z]{2,3}|r[A-Z]{2}|night|land|v\d+)$")))
                .OrderByDescending(v => (v.Qualifiers.Contains(language) ? 2 : 0) + (v.Qualifiers.Contains(region) ? 1 : 0));
        }

        /// <summary>
        /// The value of a colour: from the values folders, or the default colour of a res/color selector file.
        /// </summary>
        string ColorValue(string name)
        {
            var element = Lookup("color", name);
            if (element != null)
            {
                return element.Value.Trim();
            }

            var file = ResFile("color", name, ".xml");
            if (file == null)
            {
                return null;
            }

            XNamespace android = "http://schemas.android.com/apk/res/android";
            var items = XDocument.Load(file).Root.Elements("item").ToList();
            var plain = items.FirstOrDefault(i => i.Attributes().All(a => a.Name == android + "color")) ?? items.LastOrDefault();
            return (string)plain?.Attribute(android + "color");
        }

        string ResFile(string type, string name, string extension)
        {
            if (!Directory.Exists(_resDirectory))
            {
                return null;
            }

            return Directory.GetDirectories(_resDirectory, type + "*")
                .Where(d => Path.GetFileName(d) == type || Path.GetFileName(d).StartsWith(type + "-", StringComparison.Ordinal))
                .OrderBy(d => d.Length)
                .SelectMany(d => Directory.GetFiles(d, "*" + extension))
                .FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The text of a string element as aapt compiles it: quotes keep whitespace, escapes are resolved.
        /// </summary>
        string Text(XElement element)
        {
            var raw = element.Value;
            if (raw.StartsWith("@string/", StringComparison.Ordinal))
            {
                return ResolveText(raw.Trim());
            }

            return Unescape(raw.Trim(), true);
        }

        static string Unescape(string raw, bool collapse)
        {
            var text = new StringBuilder();
            var quoted = false;
            for (var i = 0; i < raw.Length; i++)
            {
                var c = raw[i];
                if (c == '\\' && i + 1 < raw.Length)
                {
                    var e = raw[++i];
                    if (e == 'u' && i + 4 < raw.Length)
                    {
                        text.Append((char)Convert.ToInt32(raw.Substring(i + 1, 4), 16));
                        i += 4;
                    }
                    else
                    {
                        text.Append(e == 'n' ? '\n' : e == 't' ? '\t' : e);
                    }
                }
                else if (c == '"' && collapse)
                {
                    quoted = !quoted;
                }
                else if (char.IsWhiteSpace(c) && collapse && !quoted)
                {
                    if (text.Length == 0 || text[text.Length - 1] != ' ')
                    {
                        text.Append(' ');
                    }
                }
                else
                {
                    text.Append(c);
                }
            }

            return text.ToString();
        }

        /// <summary>
        /// A drawable resource, named by its reference.
        /// </summary>
        sealed class ResourceDrawable : Drawable
        {
            public ResourceDrawable(string source)
            {
                Source = source;
            }
        }
    }
}
