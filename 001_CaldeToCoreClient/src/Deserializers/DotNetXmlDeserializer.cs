using System.IO;
using System.Text;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace CaldeTo.Core.Client.Deserializers
{
    /// <summary>
    /// Reads XML into a typed object. It returns default(T) for null or empty input instead of
    /// letting XmlSerializer throw.
    /// </summary>
    public class DotNetXmlDeserializer : IDeserializer
    {
        public T Deserialize<T>( string text )
        {
            if ( string.IsNullOrEmpty( text ) ) return default( T );

            // The text is turned into UTF-8 bytes so XmlSerializer can read it as a stream. The
            // using block disposes the stream after the read.
            using ( var stream = new MemoryStream( Encoding.UTF8.GetBytes( text ) ) )
            {
                var serializer = new XmlSerializer( typeof( T ) );
                return (T) serializer.Deserialize( stream );
            }
        }

        /// <summary>
        /// This overload turns the reader's ToString() result into XML bytes. That result is not
        /// the JSON being read.
        /// </summary>
        public T Deserialize<T>( JsonTextReader json )
        {
            if ( string.IsNullOrEmpty( json.ToString() ) ) return default( T );

            using ( var stream = new MemoryStream( Encoding.UTF8.GetBytes( json.ToString() ) ) )
            {
                var serializer = new XmlSerializer( typeof( T ) );
                return (T) serializer.Deserialize( stream );
            }
        }
    }
}
