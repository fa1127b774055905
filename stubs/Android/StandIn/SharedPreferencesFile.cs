// Part of the Android stand-in's device (no Android counterpart): the file behind one ISharedPreferences
// store (Android keeps it as shared_prefs/NAME.xml; here it is NAME.json in the device's data folder).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Android.Content;

namespace AndroidStandIn
{
    /// <summary>
    /// A settings store read from and written to a JSON file; Commit and Apply both write at once.
    /// </summary>
    internal sealed class SharedPreferencesFile : Java.Lang.Object, ISharedPreferences
    {
        readonly string _path;
        readonly Dictionary<string, string> _values;
        readonly object _lock = new object();

        public SharedPreferencesFile(string path)
        {
            _path = path;
            _values = File.Exists(path)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))
                : new Dictionary<string, string>();
        }

        public bool Contains(string key)
        {
            lock (_lock)
            {
                return _values.ContainsKey(key);
            }
        }

        public string GetString(string key, string defValue)
        {
            lock (_lock)
            {
                return _values.TryGetValue(key, out var value) ? value : defValue;
            }
        }

        public ISharedPreferencesEditor Edit()
        {
            return new Editor(this);
        }

        void Write(Dictionary<string, string> changes)
        {
            lock (_lock)
            {
                foreach (var change in changes)
                {
                    if (change.Value == null)
                    {
                        _values.Remove(change.Key);
                    }
                    else
                    {
                        _values[change.Key] = change.Value;
                    }
                }

                Directory.CreateDirectory(Path.GetDirectoryName(_path));
                var temporary = _path + ".tmp";
                File.WriteAllText(temporary, JsonSerializer.Serialize(_values, new JsonSerializerOptions { WriteIndented = true }));
                File.Move(temporary, _path, true);
            }
        }

        /// <summary>
        /// Collects changes; a null value (or Remove) removes the key.
        /// </summary>
        sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            readonly SharedPreferencesFile _file;
            readonly Dictionary<string, string> _changes = new Dictionary<string, string>();

            public Editor(SharedPreferencesFile file)
            {
                _file = file;
            }

            public ISharedPreferencesEditor PutString(string key, string value)
            {
                _changes[key] = value;
                return this;
            }

            public ISharedPreferencesEditor Remove(string key)
            {
                _changes[key] = null;
                return this;
            }

            public bool Commit()
            {
                _file.Write(_changes);
                return true;
            }

            public void Apply()
            {
                Commit();
            }
        }
    }
}
