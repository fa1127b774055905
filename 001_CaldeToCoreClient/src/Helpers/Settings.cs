using CaldeTo.Core.Client.Shared;
using CaldeTo.Core.Client.Utilities;

namespace CaldeTo.Core.Helpers
{
    /// <summary>
    /// Static access to the app's settings. Store is the app's settings store, set when the app
    /// starts; without it the values live in memory.
    /// </summary>
    public static class Settings
    {
        const string ApiUrlSettingKeyName = "ApiUrlSetting";
        const string HubUrlSettingKeyName = "HubUrlSetting";

        static readonly AppSettings appSettings = new AppSettings();
        static string apiUrl = "https://api.grocery-app.example/apps/";

        public static ISettingsUtility Store { get; set; }

        public static string FacebookAccessTokenSetting
        {
            get => appSettings.FacebookAccessTokenSetting;
            set => appSettings.FacebookAccessTokenSetting = value;
        }

        /// <summary>
        /// The service's base address, ending in /apps/.
        /// </summary>
        public static string ApiUrlSetting
        {
            get => Store == null ? apiUrl : Store.Read(ApiUrlSettingKeyName, apiUrl);
            set
            {
                if (Store == null)
                    apiUrl = value;
                else
                    Store.Write(ApiUrlSettingKeyName, value);
            }
        }

        /// <summary>
        /// The pickup-station hub's base address; the service's own address when none is set.
        /// </summary>
        public static string HubUrlSetting => Store?.Read(HubUrlSettingKeyName, (string)null) ?? ApiUrlSetting;
    }
}
