// Stands in for Android.Content.PM (Mono.Android): the package-manager enums the manifest attributes and
// permission results use.
using System;

namespace Android.Content.PM
{
    /// <summary>
    /// A permission request's result.
    /// </summary>
    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1
    }

    [Flags]
    public enum ConfigChanges
    {
        Orientation = 128,
        ScreenSize = 1024
    }

    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1,
        SingleTask = 2,
        SingleInstance = 3
    }
}
