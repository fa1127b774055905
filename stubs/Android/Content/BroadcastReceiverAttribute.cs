// Stands in for Android.Content.BroadcastReceiverAttribute (Mono.Android): declares a broadcast receiver
// in the manifest; with its [IntentFilter] actions, the stand-in device delivers matching broadcasts to it.
using System;

namespace Android.Content
{
    /// <summary>
    /// Declares a broadcast receiver in the manifest.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
    }
}
