/*
 * Contract for turning a string or a JSON token reader into a typed object.
 */
using Newtonsoft.Json;

namespace CaldeTo.Core.Client.Deserializers
{
    public interface IDeserializer
    {
        T Deserialize<T>( string text );

        T Deserialize<T>( JsonTextReader json );
    }
}
