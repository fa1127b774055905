/*
 * Writes any object as XML text through XmlSerializer, keyed to the object's runtime type; a null
 * object throws at GetType.
 */
using System.IO;
using System.Xml.Serialization;

namespace CaldeTo.Core.Client.Deserializers
{
    public class DotNetXmlSerializer : ISerializer
    {
        public string Serialize( object obj )
        {
            var serializer = new XmlSerializer( obj.GetType() );

            var ms = new StringWriter();
            serializer.Serialize( ms, obj );
            return ms.ToString();
        }
    }
}
