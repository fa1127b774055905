/*
 * Writes any object as JSON through Newtonsoft.Json; any exception during serialization returns
 * null instead of propagating.
 */
using Newtonsoft.Json;

namespace CaldeTo.Core.Client.Deserializers
{
    public class JsonSerializer : ISerializer
    {
        public string Serialize( object obj )
        {
            try
            {
                return JsonConvert.SerializeObject( obj );
            }
            catch
            {
                return null;
            }
        }
    }
}
