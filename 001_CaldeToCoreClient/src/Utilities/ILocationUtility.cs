/*
 * Contract for an asynchronous current-location request that returns a bool.
 */
using System.Threading.Tasks;

namespace CaldeTo.Core.Client.Utilities
{
    public interface ILocationUtility
    {
        Task<bool> GetCurrectLocationAsync();
    }
}
