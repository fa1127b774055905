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
        /// This overload reads the JSON content from the reader and turns it into a typed object.
        /// It returns default(T) when the reader holds no content.
        /// </summary>
        public T Deserialize<T>( JsonTextReader json )
        {
            return new Newtonsoft.Json.JsonSerializer().Deserialize<T>( json );
        }
    }
}
