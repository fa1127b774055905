// Stands in for Android.Provider (Mono.Android): Settings.Secure (the device's id), and MediaStore and
// UserDictionary, which the app names only in `using static` directives (none of their members is used).
using System;
using System.IO;
using Android.Content;
using AndroidStandIn;

namespace Android.Provider
{
    /// <summary>
    /// The device's settings.
    /// </summary>
    public sealed class Settings : Java.Lang.Object
    {
        Settings()
        {
        }

        /// <summary>
        /// Secure settings, which the system sets.
        /// </summary>
        public sealed class Secure : Java.Lang.Object
        {
            /// <summary>
            /// The device's id: 16 hex digits, made on first use and kept with the device's data.
            /// </summary>
            public const string AndroidId = "android_id";

            Secure()
            {
            }

            /// <summary>
            /// The setting's value, or null for a setting the device does not have.
            /// </summary>
            public static string GetString(ContentResolver resolver, string name)
            {
                if (name != AndroidId)
                {
                    return null;
                }

                var file = Path.Combine(Device.DataDirectory, "android_id");
                lock (typeof(Secure))
                {
                    if (!File.Exists(file))
                    {
                        var bytes = new byte[8];
                        System.Security.Cryptography.RandomNumberGenerator.Fill(bytes);
                        File.WriteAllText(file, Convert.ToHexString(bytes).ToLowerInvariant());
                    }

                    return File.ReadAllText(file).Trim();
                }
            }
        }
    }

    /// <summary>
    /// The media provider's contract.
    /// </summary>
    public sealed class MediaStore : Java.Lang.Object
    {
        MediaStore()
        {
        }
    }

    /// <summary>
    /// The user word dictionary's contract.
    /// </summary>
    public sealed class UserDictionary : Java.Lang.Object
    {
        UserDictionary()
        {
        }
    }
}
