// Stands in for Java.Lang.Object (Mono.Android): the base of every Java-side object. Here it is a plain
// .NET object; partial so the other parts of the stand-in can add members (e.g. Class).
using System;
using Android.Runtime;

namespace Java.Lang
{
    /// <summary>
    /// The root of the Java peer types; holds no Java handle here.
    /// </summary>
    public partial class Object : IJavaObject, IDisposable
    {
        public Object()
        {
        }

        public Object(IntPtr handle, JniHandleOwnership transfer)
        {
        }

        /// <summary>
        /// No Java peer exists, so the handle is always zero.
        /// </summary>
        public IntPtr Handle => IntPtr.Zero;

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
