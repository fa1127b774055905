// Stands in for Android.OS.Bundle, Android.OS.Build, IParcelable and IBinder (Mono.Android).
using System.Collections.Generic;
using Android.Runtime;

namespace Android.OS
{
    /// <summary>
    /// A map of keys to values passed between screens (extras, saved state).
    /// </summary>
    public sealed class Bundle : Java.Lang.Object
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        public Bundle()
        {
        }

        public void PutString(string key, string value)
        {
            Values[key] = value;
        }

        public string GetString(string key)
        {
            return Values.TryGetValue(key, out var value) ? value as string : null;
        }

        public void PutInt(string key, int value)
        {
            Values[key] = value;
        }

        public int GetInt(string key)
        {
            return Values.TryGetValue(key, out var value) && value is int number ? number : 0;
        }
    }

    /// <summary>
    /// An object that can travel in an Intent or Bundle.
    /// </summary>
    public interface IParcelable : IJavaObject
    {
    }

    /// <summary>
    /// A remote object reference; a window token is one.
    /// </summary>
    public interface IBinder : IJavaObject
    {
    }

    /// <summary>
    /// Information about the build the app runs on.
    /// </summary>
    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// The stand-in reports Android 10 (API 29).
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Q;
        }
    }

    /// <summary>
    /// Android API levels.
    /// </summary>
    public enum BuildVersionCodes
    {
        Lollipop = 21,
        LollipopMr1 = 22,
        M = 23,
        N = 24,
        NMr1 = 25,
        O = 26,
        OMr1 = 27,
        P = 28,
        Q = 29
    }
}
