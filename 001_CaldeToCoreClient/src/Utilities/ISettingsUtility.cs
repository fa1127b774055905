/*
 * Contract for checking, removing, writing and typed reading of settings under string keys.
 * SettingsStrategy picks one of three stores, Local, Roam or Temp, and Local is used when no
 * strategy is passed.
 */
namespace CaldeTo.Core.Client.Utilities
{
    public interface ISettingsUtility
    {
        bool Exists( string key, SettingsStrategy strategy = SettingsStrategy.Local );

        void Remove( string key, SettingsStrategy strategy = SettingsStrategy.Local );

        void Write<T>( string key, T value, SettingsStrategy strategy = SettingsStrategy.Local );

        T Read<T>( string key, T otherwise, SettingsStrategy strategy = SettingsStrategy.Local );
    }

    public enum SettingsStrategy
    {
        Local,
        Roam,
        Temp
    }
}
