// Stands in for Org.Json (Mono.Android): JSON objects and arrays built in memory and written as JSON text,
// as Android's org.json does (names keep their insertion order; "/" is escaped).
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Org.Json
{
    /// <summary>
    /// Thrown for a JSON error (a null name).
    /// </summary>
    public class JSONException : Java.Lang.Exception
    {
        public JSONException(string s) : base(s)
        {
        }
    }

    /// <summary>
    /// A set of name/value pairs.
    /// </summary>
    public class JSONObject : Java.Lang.Object
    {
        readonly List<KeyValuePair<string, Java.Lang.Object>> _values = new List<KeyValuePair<string, Java.Lang.Object>>();

        public JSONObject()
        {
        }

        /// <summary>
        /// Sets the name's value, replacing an earlier one; a null value removes the name.
        /// </summary>
        public JSONObject Put(string name, Java.Lang.Object value)
        {
            if (name == null)
            {
                throw new JSONException("Names must be non-null");
            }

            var index = _values.FindIndex(p => p.Key == name);
            if (value == null)
            {
                if (index >= 0)
                {
                    _values.RemoveAt(index);
                }
            }
            else if (index >= 0)
            {
                _values[index] = new KeyValuePair<string, Java.Lang.Object>(name, value);
            }
            else
            {
                _values.Add(new KeyValuePair<string, Java.Lang.Object>(name, value));
            }

            return this;
        }

        /// <summary>
        /// The object as compact JSON text.
        /// </summary>
        public override string ToString()
        {
            var text = new StringBuilder("{");
            for (var i = 0; i < _values.Count; i++)
            {
                if (i > 0)
                {
                    text.Append(',');
                }

                JSONArray.Quote(text, _values[i].Key);
                text.Append(':');
                JSONArray.Write(text, _values[i].Value);
            }

            return text.Append('}').ToString();
        }
    }

    /// <summary>
    /// An ordered list of values.
    /// </summary>
    public class JSONArray : Java.Lang.Object
    {
        readonly List<Java.Lang.Object> _values = new List<Java.Lang.Object>();

        public JSONArray()
        {
        }

        public JSONArray Put(Java.Lang.Object value)
        {
            _values.Add(value);
            return this;
        }

        /// <summary>
        /// The array as compact JSON text.
        /// </summary>
        public override string ToString()
        {
            var text = new StringBuilder("[");
            for (var i = 0; i < _values.Count; i++)
            {
                if (i > 0)
                {
                    text.Append(',');
                }

                Write(text, _values[i]);
            }

            return text.Append(']').ToString();
        }

        /// <summary>
        /// A value: null, a nested object or array as it is, anything else as a string.
        /// </summary>
        internal static void Write(StringBuilder text, Java.Lang.Object value)
        {
            if (value == null)
            {
                text.Append("null");
            }
            else if (value is JSONObject || value is JSONArray)
            {
                text.Append(value.ToString());
            }
            else
            {
                Quote(text, value.ToString());
            }
        }

        internal static void Quote(StringBuilder text, string value)
        {
            text.Append('"');
            foreach (var c in value)
            {
                switch (c)
                {
                    case '"':
                    case '\\':
                    case '/':
                        text.Append('\\').Append(c);
                        break;
                    case '\t':
                        text.Append("\\t");
                        break;
                    case '\b':
                        text.Append("\\b");
                        break;
                    case '\n':
                        text.Append("\\n");
                        break;
                    case '\r':
                        text.Append("\\r");
                        break;
                    case '\f':
                        text.Append("\\f");
                        break;
                    default:
                        if (c <= 0x1F)
                        {
                            text.Append("\\u").Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
                        }
                        else
                        {
                            text.Append(c);
                        }

                        break;
                }
            }

            text.Append('"');
        }
    }
}
