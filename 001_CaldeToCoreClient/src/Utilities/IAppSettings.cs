/*
 * Contract for typed key-value settings that take a default value when read.
 */
namespace CaldeTo.Core.Client.Utilities
{
    public interface IAppSettings
    {
        T Get<T>(string key, T defaultVal);
        void Set<T>(string key, T val);
    }
}
