/*
 * Contract for turning any object into text; the XML and JSON serializers implement it.
 */
namespace CaldeTo.Core.Client.Deserializers
{
    public interface ISerializer
    {
        string Serialize( object obj );
    }
}
