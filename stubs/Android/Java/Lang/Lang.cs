// Stands in for the Java.Lang types the app uses besides Object (Mono.Android): Exception and
// IllegalAccessException, String, Runtime, Class, and Object's Class property and its conversion from a
// .NET string. Java exceptions are .NET exceptions here, as in Xamarin.
using System;
using System.Linq;
using System.Reflection;
using AndroidStandIn;

namespace Java.Lang
{
    public partial class Object
    {
        /// <summary>
        /// The runtime class of the object.
        /// </summary>
        public Class Class => new Class(GetType());

        /// <summary>
        /// A .NET string becomes a java.lang.String.
        /// </summary>
        public static implicit operator Object(string value)
        {
            return value == null ? null : new String(value);
        }
    }

    /// <summary>
    /// The base of the app-level Java exceptions.
    /// </summary>
    public class Exception : System.Exception
    {
        public Exception(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Thrown when reflection reaches a member it may not access.
    /// </summary>
    public class IllegalAccessException : Exception
    {
        public IllegalAccessException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// A java.lang.String.
    /// </summary>
    public sealed class String : Object
    {
        readonly string _value;

        public String(string original)
        {
            _value = original ?? throw new ArgumentNullException(nameof(original));
        }

        public override string ToString()
        {
            return _value;
        }
    }

    /// <summary>
    /// A class of objects, for Java reflection.
    /// </summary>
    public sealed class Class : Object
    {
        readonly Type _type;

        internal Class(Type type)
        {
            _type = type;
        }

        /// <summary>
        /// The fields the class itself declares (not inherited ones), of any access.
        /// </summary>
        public Reflect.Field[] GetDeclaredFields()
        {
            return _type.GetFields(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                .Select(f => new Reflect.Field(f))
                .ToArray();
        }
    }

    /// <summary>
    /// The app's process.
    /// </summary>
    public sealed class Runtime : Object
    {
        static readonly Runtime Current = new Runtime();

        Runtime()
        {
        }

        public static Runtime GetRuntime()
        {
            return Current;
        }

        /// <summary>
        /// Ends the app's process: the stand-in phone closes the app at once (no lifecycle calls);
        /// the process hosting the phone goes on.
        /// </summary>
        public void Exit(int status)
        {
            Device.ExitApp(status);
        }
    }
}

namespace Java.Lang.Reflect
{
    /// <summary>
    /// A field of a class.
    /// </summary>
    public sealed class Field : Java.Lang.Object
    {
        readonly FieldInfo _field;

        internal Field(FieldInfo field)
        {
            _field = field;
        }

        public string Name => _field.Name;

        /// <summary>
        /// Whether access checks are off for this field (needed to read a private field).
        /// </summary>
        public bool Accessible { get; set; }

        /// <summary>
        /// The field's value on the object; a private field needs Accessible.
        /// </summary>
        public Java.Lang.Object Get(Java.Lang.Object obj)
        {
            if (!_field.IsPublic && !Accessible)
            {
                throw new IllegalAccessException("Class java.lang.reflect.Field can not access a member of class " + _field.DeclaringType + " with modifiers \"private\"");
            }

            return _field.GetValue(_field.IsStatic ? null : obj) as Java.Lang.Object;
        }
    }
}
