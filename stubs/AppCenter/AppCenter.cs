// Stand-in for Microsoft.AppCenter (Crashes, Analytics): a crash and analytics service that no
// registry serves here. It writes what it is given to the console.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            Console.Error.WriteLine("[Crashes] " + exception?.GetType().Name + ": " + exception?.Message
                + (properties == null ? "" : " " + string.Join(", ", properties.Select(p => p.Key + "=" + p.Value))));
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            Console.WriteLine("[Analytics] " + name
                + (properties == null ? "" : " " + string.Join(", ", properties.Select(p => p.Key + "=" + p.Value))));
        }
    }
}
