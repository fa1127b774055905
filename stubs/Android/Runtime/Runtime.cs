// Stands in for Android.Runtime (Mono.Android): the Java-interop attributes, handle ownership and JavaCast.
using System;

namespace Android.Runtime
{
    /// <summary>
    /// An object with a Java peer.
    /// </summary>
    public interface IJavaObject : IDisposable
    {
        IntPtr Handle { get; }
    }

    /// <summary>
    /// How a handle passed to a peer constructor is owned.
    /// </summary>
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
        TransferGlobalRef = 2
    }

    /// <summary>
    /// Marks an int parameter or return value that the binding turned into an enum.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    public static class Extensions
    {
        /// <summary>
        /// Casts a Java peer to another peer type; with no Java side this is a checked .NET cast.
        /// </summary>
        public static TResult JavaCast<TResult>(this IJavaObject instance) where TResult : class, IJavaObject
        {
            return instance == null ? null : (TResult)instance;
        }
    }
}
