// Stands in for Android.App.Application, Service and the manifest attributes (Activity, Service,
// Application) of Mono.Android.
using System;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using AndroidStandIn;

namespace Android.App
{
    /// <summary>
    /// The app process's global state; the device creates the app's subclass once at boot.
    /// </summary>
    public class Application : Context
    {
        public Application()
        {
        }

        public Application(IntPtr javaReference, JniHandleOwnership transfer)
        {
        }

        /// <summary>
        /// The application context of the running app.
        /// </summary>
        public static Context Context => Device.Application;

        public virtual void OnCreate()
        {
        }
    }

    /// <summary>
    /// A component that runs without a screen.
    /// </summary>
    public abstract class Service : Context
    {
        public virtual void OnCreate()
        {
        }
    }

    /// <summary>
    /// Declares a screen in the manifest; MainLauncher marks the one the launcher starts.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }

        public string Theme { get; set; }

        public string Icon { get; set; }

        public bool MainLauncher { get; set; }

        public bool NoHistory { get; set; }

        public ConfigChanges ConfigurationChanges { get; set; }

        public ScreenOrientation ScreenOrientation { get; set; }

        public LaunchMode LaunchMode { get; set; }
    }

    /// <summary>
    /// Declares a service in the manifest.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
    }

    /// <summary>
    /// Declares the application class in the manifest.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
    }
}
