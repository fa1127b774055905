/*
 * Wraps a StateVariable in a single State property, giving the payload one named field.
 */
namespace CaldeTo.Core.Client.Models
{
    public class RefreshStateObject
    {
        public StateVariable State { get; set; }
    }
}
