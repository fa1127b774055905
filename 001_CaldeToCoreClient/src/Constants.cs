using CaldeTo.Core.Helpers;

namespace CaldeTo.Core
{
    /// <summary>
    /// Addresses and names the library and the app share. The addresses are read live from the
    /// settings, so a changed setting applies to the next request built.
    /// </summary>
    public static class Constants
    {
        public const string AppName = "CaldeTo";

        /// <summary>
        /// Shows debugging details on screen; off in a release.
        /// </summary>
        public const bool AllowDebugging = false;

        public static string BaseUrl => Helper.ApiUrl;

        public static string HubUrl => Settings.HubUrlSetting;

        public static string NutriUrl => Helper.ApiUrl + "nutrition/";
    }
}
