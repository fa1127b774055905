// Stands in for Android.Util.Log and IAttributeSet (Mono.Android): the system log (logcat), here the
// process's standard error in logcat's brief format, and the attribute set a view or interpolator is
// created with from XML.
using System;

namespace Android.Util
{
    /// <summary>
    /// Writes to the system log.
    /// </summary>
    public static class Log
    {
        public static int Info(string tag, string msg)
        {
            return Write('I', tag, msg);
        }

        public static int Error(string tag, string msg)
        {
            return Write('E', tag, msg);
        }

        static int Write(char priority, string tag, string msg)
        {
            var line = priority + "/" + tag + ": " + msg;
            Console.Error.WriteLine(line);
            return line.Length;
        }
    }

    /// <summary>
    /// The attributes of an XML element.
    /// </summary>
    public interface IAttributeSet : Android.Runtime.IJavaObject
    {
    }
}
