/*
 * Reads JSON from a string or a reader with Newtonsoft.Json, catching any failure and returning
 * default(T) instead. While a debugger is attached, the exception is rethrown so that it still
 * surfaces during debugging.
 */
using System;
using System.Diagnostics;
using Newtonsoft.Json;

namespace CaldeTo.Core.Client.Deserializers
{
    public class JsonDeserializer : IDeserializer
    {
        public T Deserialize<T>( string text )
        {
            try
            {
                return Newtonsoft.Json.JsonConvert.DeserializeObject<T>( text );
            }
            catch ( Exception )
            {
                // Without a debugger, callers get default(T), for example null for a class or 0
                // for an int, and cannot tell it from a real value.
                if ( Debugger.IsAttached )
                    throw;
            }

            return default( T );
        }

        public T Deserialize<T>( JsonTextReader json )
        {
            try
            {
                return new Newtonsoft.Json.JsonSerializer().Deserialize<T>( json );
            }
            catch ( Exception )
            {
                if ( Debugger.IsAttached )
                    throw;
            }

            return default( T );
        }
    }
}
