/*
 * Exposes the client's user, login-provider and app preferences as typed properties, each tied to
 * a string key constant and a fallback value. Every getter passes its key and default to
 * GetValueOrDefault, whose type parameter is inferred from that default. Every setter passes its
 * key and the new value to AddOrUpdateValue, so all reads and writes meet in those two methods.
 * The two DateTime expiry defaults are instance fields set when an object is built, so they differ
 * between instances. Every other default is a compile-time constant. DeviceGuidSetting and
 * VersionGuidSetting have no setter and are read-only.
 */
using System;
using Newtonsoft.Json;

namespace CaldeTo.Core.Client.Shared
{
    public class AppSettings
    {
        /// <summary>
        /// Field initializers run before this body. By the time it executes,
        /// FacebookExpiryKeyDefault and GoogleExpiryKeyDefault already hold a time taken from this
        /// instance's creation moment.
        /// </summary>
        public AppSettings()
        {
        }

        #region Setting Constants
        /// <summary>
        /// Each setting is a pair: the key string that reaches GetValueOrDefault and
        /// AddOrUpdateValue, and the value a read falls back to. Renaming a constant is harmless,
        /// but changing its string value changes which entry the property addresses.
        /// </summary>
        private const string CortanaVoiceSettingKeyName = "CortanaVoiceSetting";
        private const bool CortanaVoiceSettingKeyDefault = true;

        private const string RefreshRateSettingKeyName = "RefreshRateSetting";
        /// <summary>
        /// Default of 1 sits at the low end of the one-to-five-minute intervals named on
        /// RefreshRateSetting.
        /// </summary>
        private const int RefreshRateSettingKeyDefault = 1;

        private const string GoHomeSettingKeyName = "GoHomeSetting";
        private const bool GoHomeSettingKeyDefault = true;

        private const string GoHomeIntervalSettingKeyName = "GoHomeIntervalSetting";
        private const int GoHomeIntervalSettingKeyDefault = 1;

        private const string LastLoggedUserSettingKeyName = "LastLoggedUserSetting";
        private const string LastLoggedUserSettingKeyDefault = "";

        private const string UserGuidSettingKeyName = "UserGuidSetting";
        private const string UserGuidSettingKeyDefault = "";

        private const string LoginProviderKeyName = "LoginProviderSetting";
        private const string LoginProviderKeyDefault = "";

        private const string UserIdSettingKeyName = "UserIdSetting";
        /// <summary>
        /// The user id is kept as text, so the fallback is the string "0" rather than the number;
        /// int.Parse on it yields 0.
        /// </summary>
        private const string UserIdSettingKeyDefault = "0";

        private const string UsernameSettingKeyName = "UsernameSetting";
        private const string UsernameSettingKeyDefault = "";

        private const string PhoneSettingKeyName = "PhoneSetting";
        private const string PhoneSettingKeyDefault = "";

        private const string GenderSettingKeyName = "GenderSetting";
        private const string GenderSettingKeyDefault = "M";

        private const string AppOpenedFirstTimeSettingKeyName = "AppOpenSetting";
        private const bool AppOpenedFirstTimeSettingDefault = true;

        private const string PictureSettingKeyName = "PictureSetting";
        private const string PictureSettingDefault = "ms-appx:///Assets/Icons/MaleUserIcon-01.png";

        private const string FacebookUserIdSettingKeyName = "FacebookUserIdSetting";
        private const string FacebookUserIdKeyDefault = "";

        private const string FacebookAccessTokenSettingKeyName = "FacebookAccessTokenSetting";
        private const string FacebookAccessTokenSettingKeyDefault = "";

        private const string FacebookExpirySettingKeyName = "FacebookExpirySetting";
        /// <summary>
        /// DateTime values cannot be const, so this is an instance field computed once per object
        /// from local time. For an instance created at 10:00 on some day, the fallback is 10:00 the
        /// previous day, already in the past when first read.
        /// </summary>
        private DateTime FacebookExpiryKeyDefault = DateTime.Now.AddDays(-1);

        private const string GoogleUserIdSettingKeyName = "GoogleUserIdSetting";
        private const string GoogleUserIdKeyDefault = "";

        private const string GoogleAccessTokenSettingKeyName = "GoogleAccessTokenSetting";
        private const string GoogleAccessTokenSettingKeyDefault = "";

        private const string GoogleExpirySettingKeyName = "GoogleExpirySetting";
        /// <summary>
        /// Computed the same way as FacebookExpiryKeyDefault, from a separate DateTime.Now call, so
        /// the two values can differ by a few ticks.
        /// </summary>
        private DateTime GoogleExpiryKeyDefault = DateTime.Now.AddDays(-1);

        private const string GoogleRefreshTokenSettingKeyName = "GoogleRefreshTokenSetting";
        private const string GoogleRefreshTokenSettingKeyDefault = "";

        private const string LocationPermissionKeyName = "LocationPermissionSetting";
        private const bool LocationPermissionSettingKeyDefault = true;

        private const string IsUserActiveSettingKeyName = "IsUserActiveSetting";
        /// <summary>
        /// Until a value is written under this key, reads report the user as not active.
        /// </summary>
        private const bool IsUserActiveSettingKeyDefault = false;

        private const string ManagedBusinessIdKeyName = "ManagedBusinessIdSetting";

        private const string UserRoleSettingKeyName = "UserRoleSetting";
        private const string UserRoleSettingKeyDefault = "C";

        private const string OpenCounterSettingKeyName = "OpenCounterSetting";
        private const int OpenCounterKeyDefault = 0;

        private const string LastModeOpenSettingKeyName = "LastModeOpenSetting";

        private const string SessionIdSettingKeyName = "SessionIdSetting";
        private const string SessionIdSettingKeyDefault = "";

        private const string RememberProfileSettingKeyName = "RemeberProfileSetting";

        private const string NameSettingKeyName = "NameSetting";
        private const string NameSettingKeyDefault = "";

        private const string LastNameSettingKeyName = "LastNameSetting";
        private const string LastNameSettingKeyDefault = "";

        private const string CountrySettingKeyName = "CountrySetting";
        private const string CountrySettingKeyDefault = "";

        private const string BirthYearSettingKeyName = "BirthYearSetting";
        /// <summary>
        /// Kept as text like UserIdSettingKeyDefault; "0" parses to 0, which is not a real birth
        /// year.
        /// </summary>
        private const string BirthYearSettingKeyDefault = "0";

        private const string WarningMessagesSettingKeyName = "WarningMessagesSetting";
        private const bool WarningMessagesKeyDefault = true;

        private const string NotificationSettingKeyName = "NotificationsSetting";
        private const bool NotificationSettingKeyDefault = false;

        private const string ProfilingEnabledSettingKeyName = "ProfilingEnabledSetting";
        private const bool ProfilingEnabledSettingDefault = true;

        private const string SortBySettingKeyName = "SortBySetting";

        private const string LastUpdatedSettingKeyName = "LastUpdatedSetting";

        private const string GetNearestStoreLocationsUrlKeyName = "GetNearestStoreLocationsSetting";
        private const string NearestLocationsRadiusKeyName = "GetNearestStoreLocationsRadiusSetting";

        private const string DeviceGuidKeyName = "DeviceGuidSetting";
        private const string VersionGuidKeyName = "VersionGuidSetting";

        private const string AllowPushNotificationSettingKeyName = "AllowPushNotificationSetting";
        private const string PushNotificationKeyName = "PushNotificationSetting";

        #endregion

        /// <summary>
        /// Defaults in this group serve key names declared in the region above, matched by meaning.
        /// SortBySettingDefault "Name" goes with SortBySettingKeyName, and
        /// NearestLocationsRadiusKeyDefault 10000 goes with NearestLocationsRadiusKeyName.
        /// </summary>
        private const bool ShowStoreInfoSettingKeyDefault = false;
        private const bool ShowStoreInfoRememberSettingKeyDefault = true;
        private const int ShowStoreInfoRememberCountKeyDefault = 1;
        private const string UsernameSettingDefault = "";
        private const string PasswordSettingDefault = "";
        private const bool RememberProfileSettingDefault = true;
        private const string SessionIdSettingDefault = "";
        private const string ProfileIdSettingDefault = "";
        private const string SortBySettingDefault = "Name";
        private const string LastUpdatedSettingDefault = "";
        private const int NearestLocationsRadiusKeyDefault = 10000;

        private const string DeviceGuidSettingKeyDefault = "WP";
        private const string VersionGuidSettingKeyDefault = "1.0.0.0";

        /// <summary>
        /// A const string may be null. This makes PushNotificationSetting the only string property
        /// whose fallback is null instead of an empty string.
        /// </summary>
        private const string PushNotificationSettingKeyDefault = null;
        private const bool AllowPushNotificationSettingDefault = true;

        /// <summary>
        /// Every property setter in the class calls this with its key constant and the new value.
        /// Value types such as bool, int and DateTime arrive boxed as object, and no setter looks
        /// at the returned bool.
        /// </summary>
        public bool AddOrUpdateValue(string Key, Object value)
        {
            return false;
        }

        /// <summary>
        /// Gets the current value or the default that you specify.
        /// </summary>
        /// <typeparam name="T">Vaue of t (bool, int, etc)</typeparam>
        /// <param name="Key">Key for settting</param>
        /// <param name="defaultValue">default value if not set</param>
        /// <returns>Value for key, if not found, defaulf</returns>
        public T GetValueOrDefault<T>(string Key, T defaultValue)
        {
            // T is inferred at each call from the default argument, so a property's declared type
            // must match its default constant's type. AppOpenedFirstTimeSetting names T explicitly
            // as bool?.
            return defaultValue;
        }

        /// <summary>
        /// Login Provider (Primary Last login method used). 4:02 PM 11/3/2016
        /// </summary>
        public string LoginProviderSetting
        {
            get
            {
                // Falls back to an empty string, not null, when no provider has been recorded
                // under this key.
                return GetValueOrDefault(LoginProviderKeyName, LoginProviderKeyDefault);
            }
            set
            {
                AddOrUpdateValue(LoginProviderKeyName, value);
            }
        }

        /// <summary>
        /// Allow Push Notification/Toast in Windows. 13/1/2016
        /// </summary>
        public bool AllowPushNotificationSetting
        {
            get
            {
                // Falls back to true from the second constant group, so push notifications count
                // as allowed until false is stored.
                return GetValueOrDefault(AllowPushNotificationSettingKeyName, AllowPushNotificationSettingDefault);
            }
            set
            {
                // This bool is unrelated to NotificationSetting, which uses its own key and
                // defaults to false.
                AddOrUpdateValue(AllowPushNotificationSettingKeyName, value);
            }
        }

        /// <summary>
        /// User status activated/deactivated. 4:08 PM 11/3/2016
        /// </summary>
        public bool IsUserActiveSetting
        {
            get
            {
                // Reads before any write return false.
                return GetValueOrDefault(IsUserActiveSettingKeyName, IsUserActiveSettingKeyDefault);
            }
            set
            {
                AddOrUpdateValue(IsUserActiveSettingKeyName, value);
            }
        }

        /// <summary>
        /// Unique ID for logged in user. 3:54 PM 11/3/2016
        /// </summary>
        public string UserGuidSetting
        {
            get
            {
                // The GUID is held as a string. The empty fallback is not a valid Guid, so
                // Guid.Parse on it throws FormatException; callers should test for empty first.
                return GetValueOrDefault(UserGuidSettingKeyName, UserGuidSettingKeyDefault);
            }
            set
            {
                AddOrUpdateValue(UserGuidSettingKeyName, value);
            }
        }

        /// <summary>
        /// FaceBook Account ID (Got this from Response when Authing FB Login). 11/9/2016 3:20 PM
        /// </summary>
        public string FacebookUserIdSetting
        {
            get
            {
                // Falls back to an empty string, which marks that no Facebook account id is
                // present.
                return GetValueOrDefault(FacebookUserIdSettingKeyName, FacebookUserIdKeyDefault);
            }
            set
            {
                AddOrUpdateValue(FacebookUserIdSettingKeyName, value);
            }
        }

        /// <summary>
        /// Google Account ID (Got this from Response when Authing G+ Login). 14/9/2016 2:43 PM
        /// </summary>
        public string GoogleUserIdSetting
        {
            get
            {
                return GetValueOrDefault(GoogleUserIdSettingKeyName, GoogleUserIdKeyDefault);
            }
            set
            {
                AddOrUpdateValue(GoogleUserIdSettingKeyName, value);
            }
        }

        /// <summary>
        /// FaceBook Access Token (Got this from Response when Authing FB Login). 11/9/2016 3:20 PM
        /// </summary>
        public string FacebookAccessTokenSetting
        {
            get
            {
                // An empty fallback means no token; callers should test with string.IsNullOrEmpty
                // rather than against null alone.
                return GetValueOrDefault(FacebookAccessTokenSettingKeyName, FacebookAccessTokenSettingKeyDefault);
            }
            set
            {
                AddOrUpdateValue(FacebookAccessTokenSettingKeyName, value);
            }
        }

        /// <summary>
        /// Google Access Token (Got this from Response when Authing G+ Login). 13/1/2016
        /// </summary>
        public string GoogleAccessTokenSetting
        {
            get
            {
                return GetValueOrDefault(GoogleAccessTokenSettingKeyName, GoogleAccessTokenSettingKeyDefault);
            }
            set
            {
                AddOrUpdateValue(GoogleAccessTokenSettingKeyName, value);
            }
        }

        /// <summary>
        /// Google Refresh Token (Got this from Response when Authing G+ Login). 14/9/2016 2:20 PM
        /// </summary>
        public string GoogleRefreshTokenSetting
        {
            get
            {
                // Falls back to an empty string, like the other token settings.
                return GetValueOrDefault(GoogleRefreshTokenSettingKeyName, GoogleRefreshTokenSettingKeyDefault);
            }
            set
            {
                AddOrUpdateValue(GoogleRefreshTokenSettingKeyName, value);
            }
        }

        /// <summary>
        /// FaceBook Token Expiry (Got this from Response when Authing FB Login). 11/9/2016 3:20 PM
        /// </summary>
        public DateTime FacebookExpirySetting
        {
            get
            {
                // Falls back to the per-instance field set one day before construction, so a
                // comparison with DateTime.Now on the default reports it as past.
                return GetValueOrDefault(FacebookExpirySettingKeyName, FacebookExpiryKeyDefault);
            }
            set
            {
                AddOrUpdateValue(FacebookExpirySettingKeyName, value);
            }
        }

        /// <summary>
        /// Google Token Expiry (Got this from Response when Authing G+ Login). 13/1/2016
        /// </summary>
        public DateTime GoogleExpirySetting
        {
            get
            {
                // Same fallback rule as FacebookExpirySetting, using GoogleExpiryKeyDefault.
                return GetValueOrDefault(GoogleExpirySettingKeyName, GoogleExpiryKeyDefault);
            }
            set
            {
                AddOrUpdateValue(GoogleExpirySettingKeyName, value);
            }
        }

        /// <summary>
        /// Standard setting to check if app is first time openeds the app (also checks permissions). 3:43 PM 11/3/2016
        /// </summary>
        public bool? AppOpenedFirstTimeSetting
        {
            get
            {
                // T is given as bool? so the read matches the property type. The bool constant
                // converts implicitly to a non-null true.
                return GetValueOrDefault<bool?>(AppOpenedFirstTimeSettingKeyName, AppOpenedFirstTimeSettingDefault);
            }
            set
            {
                // Because the property is nullable, assigning null is allowed and is passed on as
                // a null object.
                AddOrUpdateValue(AppOpenedFirstTimeSettingKeyName, value);
            }
        }

        /// <summary>
        /// User Id (User selected by default will have a default Id of 0. 3:48 PM 11/3/2016
        /// </summary>
        public string UserIdSetting
        {
            get
            {
                // Returns text; callers needing a number must parse it, and the fallback "0"
                // parses to 0.
                return GetValueOrDefault(UserIdSettingKeyName, UserIdSettingKeyDefault);
            }
            set
            {
                AddOrUpdateValue(UserIdSettingKeyName, value);
            }
        }

        /// <summary>
        /// Username or Email used for login. 3:52 PM 11/3/2016
        /// </summary>
        public string UsernameSetting
        {
            get
            {
                // Uses UsernameSettingKeyDefault from the region, not UsernameSettingDefault from
                // the second group; both are empty strings.
                return GetValueOrDefault(UsernameSettingKeyName, UsernameSettingKeyDefault);
            }
            set
            {
                AddOrUpdateValue(UsernameSettingKeyName, value);
            }
        }

        /// <summary>
        /// Phone setting used for login and reset password. 3:55 PM 11/3/2016
        /// </summary>
        public string PhoneSetting
        {
            get
            {
                // No format check is made on the phone text before it is passed on.
                return GetValueOrDefault(PhoneSettingKeyName, PhoneSettingKeyDefault);
            }
            set
            {
                AddOrUpdateValue(PhoneSettingKeyName, value);
            }
        }

        /// <summary>
        /// Session ID setting. 3:59 PM 11/3/2016
        /// </summary>
        public string SessionIdSetting
        {
            get
            {
                // Uses SessionIdSettingKeyDefault from the region rather than
                // SessionIdSettingDefault below; both are empty strings.
                return GetValueOrDefault(SessionIdSettingKeyName, SessionIdSettingKeyDefault);
            }
            set
            {
                AddOrUpdateValue(SessionIdSettingKeyName, value);
            }
        }

        /// <summary>
        /// To show warning message after changing the "Remember my profile info" settings in Account Settings. 11/1/2016
        /// </summary>
        public bool WarningMessagesSetting
        {
            get
            {
                // Reads fall back to the literal true given here, not to a named constant.
                return GetValueOrDefault(WarningMessagesSettingKeyName, true);
            }
            set
            {
                AddOrUpdateValue(WarningMessagesSettingKeyName, value);
            }
        }

        /// <summary>
        /// Remember my profile info setting.
        /// </summary>
        public bool RememberProfileSetting
        {
            get
            {
                // Falls back to true from the second constant group, so profile info counts as
                // remembered until false is stored.
                return GetValueOrDefault(RememberProfileSettingKeyName, RememberProfileSettingDefault);
            }
            set
            {
                AddOrUpdateValue(RememberProfileSettingKeyName, value);
            }
        }

        /// <summary>
        /// Country setting.
        /// </summary>
        public string CountrySetting
        {
            get
            {
                // Falls back to an empty string when no country is stored.
                return GetValueOrDefault(CountrySettingKeyName, CountrySettingKeyDefault);
            }
            set
            {
                AddOrUpdateValue(CountrySettingKeyName, value);
            }
        }

        /// <summary>
        /// Last Name setting. 4:16 PM 11/3/2016
        /// </summary>
        public string LastNameSetting
        {
            get
            {
                // Falls back to an empty string, matching NameSetting.
                return GetValueOrDefault(LastNameSettingKeyName, LastNameSettingKeyDefault);
            }
            set
            {
                AddOrUpdateValue(LastNameSettingKeyName, value);
            }
        }

        /// <summary>
        /// Birth Year setting. 4:20 PM 11/3/2016
        /// </summary>
        public string BirthYearSetting
        {
            get
            {
                // Returns text; the fallback "0" must be handled before treating the result as a
                // year.
                return GetValueOrDefault(BirthYearSettingKeyName, BirthYearSettingKeyDefault);
            }
            set
            {
                AddOrUpdateValue(BirthYearSettingKeyName, value);
            }
        }

        /// <summary>
        /// Gender [M]ale or F[female]. 4:20 PM 11/3/2016
        /// </summary>
        public string GenderSetting
        {
            get
            {
                // Falls back to "M". The setter passes any string on without checking it against M
                // or F.
                return GetValueOrDefault(GenderSettingKeyName, GenderSettingKeyDefault);
            }
            set
            {
                AddOrUpdateValue(GenderSettingKeyName, value);
            }
        }

        /// <summary>
        /// Notifications enabled setting.
        /// </summary>
        public bool NotificationSetting
        {
            get
            {
                // Reads fall back to the literal false given here. Notifications start disabled
                // while AllowPushNotificationSetting starts allowed.
                return GetValueOrDefault(NotificationSettingKeyName, false);
            }
            set
            {
                AddOrUpdateValue(NotificationSettingKeyName, value);
            }
        }

        /// <summary>
        /// Sorting settings, Brand => Brand name, Store => Store Name, Info => Distance. 4:29 PM 11/3/2016
        /// </summary>
        public string SortBySetting
        {
            get
            {
                // Falls back to "Name" from the second constant group; the setter does not limit
                // values to a fixed list.
                return GetValueOrDefault(SortBySettingKeyName, SortBySettingDefault);
            }
            set
            {
                AddOrUpdateValue(SortBySettingKeyName, value);
            }
        }

        /// <summary>
        /// Name setting. 4:32 PM 11/3/2016
        /// </summary>
        public string NameSetting
        {
            get
            {
                // Falls back to an empty string when no first name is stored.
                return GetValueOrDefault(NameSettingKeyName, NameSettingKeyDefault);
            }
            set
            {
                AddOrUpdateValue(NameSettingKeyName, value);
            }
        }

        /// <summary>
        /// Local URL for picture. 13/1/2017 1:54 PM
        /// </summary>
        public string PictureSetting
        {
            get
            {
                // Falls back to the packaged icon URI in PictureSettingDefault, so a picture path
                // is always available to bind.
                return GetValueOrDefault(PictureSettingKeyName, PictureSettingDefault);
            }
            set
            {
                AddOrUpdateValue(PictureSettingKeyName, value);
            }
        }

        /// <summary>
        /// How far to look for stores via locator. 29/9/2016 4:47 PM
        /// </summary>
        public int NearestLocationsRadiusSetting
        {
            get
            {
                // Integer setting that falls back to 10000 from the second constant group.
                return GetValueOrDefault(NearestLocationsRadiusKeyName, NearestLocationsRadiusKeyDefault);
            }
            set
            {
                AddOrUpdateValue(NearestLocationsRadiusKeyName, value);
            }
        }

        /// <summary>
        /// Last Updated date/time for list of stores. 29/9/2016 4:47 PM
        /// </summary>
        public string LastUpdatedSetting
        {
            get
            {
                // Held as a string rather than a DateTime. The empty fallback makes DateTime.Parse
                // throw FormatException, so check for empty before parsing.
                return GetValueOrDefault(LastUpdatedSettingKeyName, LastUpdatedSettingDefault);
            }
            set
            {
                AddOrUpdateValue(LastUpdatedSettingKeyName, value);
            }
        }

        /// <summary>
        /// Device GUID used for push notifications. 17/4/2017
        /// </summary>
        public string DeviceGuidSetting
        {
            // No setter: this class offers no way to write this key, so its value comes only from
            // the getter's lookup or the default.
            get
            {
                return GetValueOrDefault(DeviceGuidKeyName, DeviceGuidSettingKeyDefault);
            }
        }

        /// <summary>
        /// Version GUID used for push notifications. 17/4/2017
        /// </summary>
        public string VersionGuidSetting
        {
            get
            {
                return GetValueOrDefault(VersionGuidKeyName, VersionGuidSettingKeyDefault);
            }
        }

        /// <summary>
        /// Enable [true] or disable [false]. 22/11/2017
        /// </summary>
        public bool ProfilingEnabledSetting
        {
            get
            {
                // Falls back to true, so profiling counts as enabled until false is stored.
                return GetValueOrDefault(ProfilingEnabledSettingKeyName, ProfilingEnabledSettingDefault);
            }
            set
            {
                AddOrUpdateValue(ProfilingEnabledSettingKeyName, value);
            }
        }

        /// <summary>
        /// Push Notification URLs. 2017-07-13 1:18 PM.
        /// </summary>
        public string PushNotificationSetting
        {
            get
            {
                // The fallback is null, not empty, so callers must handle null before calling
                // string members on the result.
                return GetValueOrDefault(PushNotificationKeyName, PushNotificationSettingKeyDefault);
            }
            set
            {
                AddOrUpdateValue(PushNotificationKeyName, value);
            }
        }

        /// <summary>
        /// User role: Customer(C), SalesAssociate(SA), Manager(M), Admin(A). 1:49 PM 12/10/2016
        /// </summary>
        public string UserRoleSetting
        {
            get
            {
                // Falls back to "C". Role codes include the two-letter "SA", so compare whole
                // strings rather than first characters.
                return GetValueOrDefault(UserRoleSettingKeyName, UserRoleSettingKeyDefault);
            }
            set
            {
                AddOrUpdateValue(UserRoleSettingKeyName, value);
            }
        }

        /// <summary>
        /// Location Permission status: True=Authorized, False=Not Authorized. 2017-04-25 2:07 PM.
        /// </summary>
        public bool LocationPermissionSetting
        {
            get
            {
                // Falls back to true, so location permission counts as authorized until false is
                // stored.
                return GetValueOrDefault(LocationPermissionKeyName, LocationPermissionSettingKeyDefault);
            }
            set
            {
                AddOrUpdateValue(LocationPermissionKeyName, value);
            }
        }

        /// <summary>
        /// Counter that determines Store Info Screen opening. 3:22 PM 12/10/2016
        /// </summary>
        public int OpenCounterSetting
        {
            get
            {
                // Falls back to 0. OpenCounterSetting++ is a get followed by a set, so from the
                // default it reads 0 and writes 1.
                return GetValueOrDefault(OpenCounterSettingKeyName, OpenCounterKeyDefault);
            }
            set
            {
                // Stores the value as given; nothing here caps or resets the counter.
                AddOrUpdateValue(OpenCounterSettingKeyName, value);
            }
        }

        /// <summary>
        /// Cortana voice enable-disable. 30/12/2016 4:24 PM
        /// </summary>
        public bool CortanaVoiceSetting
        {
            get
            {
                // Falls back to true, so Cortana voice counts as on until false is stored.
                return GetValueOrDefault(CortanaVoiceSettingKeyName, CortanaVoiceSettingKeyDefault);
            }
            set
            {
                AddOrUpdateValue(CortanaVoiceSettingKeyName, value);
            }
        }

        /// <summary>
        /// How often to refresh map data (1,2,3,4,5 minute intervals). 2017-04-17 3:19 PM.
        /// </summary>
        public int RefreshRateSetting
        {
            get
            {
                return GetValueOrDefault(RefreshRateSettingKeyName, RefreshRateSettingKeyDefault);
            }
            set
            {
                // No range check: 0, negatives or values above 5 are passed on unchanged.
                AddOrUpdateValue(RefreshRateSettingKeyName, value);
            }
        }

        /// <summary>
        /// Go Home Interval. 3:40 PM 11/3/2016
        /// </summary>
        public int GoHomeIntervalSetting
        {
            get
            {
                // Falls back to 1 from GoHomeIntervalSettingKeyDefault.
                return GetValueOrDefault(GoHomeIntervalSettingKeyName, GoHomeIntervalSettingKeyDefault);
            }
            set
            {
                AddOrUpdateValue(GoHomeIntervalSettingKeyName, value);
            }
        }

        /// <summary>
        /// Last Logged or selected User. 11/9/2016 3:20 PM
        /// </summary>
        public string LastLoggedUserSetting
        {
            get
            {
                // Falls back to an empty string when no user has been logged or selected.
                return GetValueOrDefault(LastLoggedUserSettingKeyName, LastLoggedUserSettingKeyDefault);
            }
            set
            {
                AddOrUpdateValue(LastLoggedUserSettingKeyName, value);
            }
        }

        /// <summary>
        /// Go Home/Max 2017-07-09 10:22 AM.
        /// </summary>
        public bool GoHomeSetting
        {
            get
            {
                // Falls back to true from GoHomeSettingKeyDefault.
                return GetValueOrDefault(GoHomeSettingKeyName, GoHomeSettingKeyDefault);
            }
            set
            {
                AddOrUpdateValue(GoHomeSettingKeyName, value);
            }
        }
    }
}
