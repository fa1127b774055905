// Stand-in for Version.Plugin: the app's version is the one its build stamps on the app's assembly
// (four parts, major.minor.build.revision).
namespace Version.Plugin
{
    /// <summary>
    /// The app's version.
    /// </summary>
    public interface IVersion
    {
        string Version { get; }
    }

    /// <summary>
    /// Entry point of the plugin.
    /// </summary>
    public static class CrossVersion
    {
        static readonly IVersion current = new VersionImplementation();

        /// <summary>
        /// The running app's version.
        /// </summary>
        public static IVersion Current => current;
    }

    /// <summary>
    /// Reads the version of the running app's assembly.
    /// </summary>
    internal class VersionImplementation : IVersion
    {
        public string Version => AndroidStandIn.Device.AppAssembly.GetName().Version.ToString();
    }
}
