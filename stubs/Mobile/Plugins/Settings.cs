// Stand-in for Plugin.Settings: the app's settings live in the phone's shared preferences (the
// Android stand-in keeps them in its settings file), as the plugin keeps them on Android.
using Android.App;
using Android.Content;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    /// <summary>
    /// A key/value settings store.
    /// </summary>
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue, string fileName = null);

        bool AddOrUpdateValue(string key, string value, string fileName = null);

        void Remove(string key, string fileName = null);

        bool Contains(string key, string fileName = null);
    }
}

namespace Plugin.Settings
{
    /// <summary>
    /// Entry point of the plugin.
    /// </summary>
    public static class CrossSettings
    {
        static readonly ISettings current = new SettingsImplementation();

        /// <summary>
        /// The app's settings.
        /// </summary>
        public static ISettings Current => current;
    }

    /// <summary>
    /// Settings kept in the app's shared preferences.
    /// </summary>
    internal class SettingsImplementation : ISettings
    {
        readonly object locker = new object();

        /// <summary>
        /// The named store, or the app's default one.
        /// </summary>
        static ISharedPreferences Preferences(string fileName)
        {
            var context = Application.Context;
            return context.GetSharedPreferences(fileName ?? context.PackageName + "_preferences", FileCreationMode.Private);
        }

        public string GetValueOrDefault(string key, string defaultValue, string fileName = null)
        {
            lock (locker)
            {
                return Preferences(fileName).GetString(key, defaultValue);
            }
        }

        /// <summary>
        /// Stores the value; a null value removes the key.
        /// </summary>
        public bool AddOrUpdateValue(string key, string value, string fileName = null)
        {
            lock (locker)
            {
                if (value == null)
                {
                    Remove(key, fileName);
                    return true;
                }
                return Preferences(fileName).Edit().PutString(key, value).Commit();
            }
        }

        public void Remove(string key, string fileName = null)
        {
            lock (locker)
            {
                Preferences(fileName).Edit().Remove(key).Commit();
            }
        }

        public bool Contains(string key, string fileName = null)
        {
            lock (locker)
            {
                return Preferences(fileName).Contains(key);
            }
        }
    }
}
