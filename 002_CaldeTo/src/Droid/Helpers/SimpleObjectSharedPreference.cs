using System;
using Android.App;
using Android.Content;
using Microsoft.AppCenter.Crashes;

namespace CaldeTo.Droid.Helpers
{
    /// <summary>
    /// Hands text (usually JSON) to the next screen through the app's shared preferences.
    /// </summary>
    public static class SimpleObjectSharedPreference
    {
        const string PreferencesName = "SimpleObjectSharedPreference";

        /// <summary>
        /// Stores value under key, replacing what was there.
        /// </summary>
        public static void SaveObject(string value, string key)
        {
            try
            {
                Application.Context.GetSharedPreferences(PreferencesName, FileCreationMode.Private)
                    .Edit()
                    .PutString(key, value)
                    .Apply();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// The value stored under key, or null when none is.
        /// </summary>
        public static string GetObject(string key)
        {
            return Application.Context.GetSharedPreferences(PreferencesName, FileCreationMode.Private).GetString(key, null);
        }
    }
}
