// Stands in for Android.Content.ISharedPreferences and ISharedPreferencesEditor (Mono.Android): a settings
// store, kept as a JSON file in the device's data folder.
namespace Android.Content
{
    /// <summary>
    /// A named store of key/value settings.
    /// </summary>
    public interface ISharedPreferences : Android.Runtime.IJavaObject
    {
        bool Contains(string key);

        string GetString(string key, string defValue);

        ISharedPreferencesEditor Edit();
    }

    /// <summary>
    /// A batch of changes to a settings store, written by Commit or Apply.
    /// </summary>
    public interface ISharedPreferencesEditor : Android.Runtime.IJavaObject
    {
        ISharedPreferencesEditor PutString(string key, string value);

        ISharedPreferencesEditor Remove(string key);

        bool Commit();

        void Apply();
    }
}
