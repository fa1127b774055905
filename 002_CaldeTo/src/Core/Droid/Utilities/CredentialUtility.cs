/*
 * Stores and reads authentication tokens through MainApplication._settingsService. GetCredentials
 * reads only the fixed keys "authAccessToken" and "authRefreshToken", giving empty strings when
 * they are absent, so tokens saved under other resource names are never returned.
 */
using Android.Content;
using CaldeTo.Core.Client.Utilities;
using CaldeTo.Droid;

namespace CaldeTo.Core.Droid.Utilities
{
	public class CredentialUtility : ICredentialUtility
	{
		public void DeleteCredentials(string resource)
		{
			// Deletion writes null under the key rather than removing it.
			MainApplication._settingsService.AddOrUpdateValue(resource, null);
		}

		public AppCredential GetCredentials()
		{
			var AccessToken = MainApplication._settingsService.GetValueOrDefault("authAccessToken", string.Empty);
			var RefreshToken = MainApplication._settingsService.GetValueOrDefault("authRefreshToken", string.Empty);
			return new AppCredential("","", AccessToken, RefreshToken);
		}

		public void SaveCredentials(string resource, string value)
		{
			var result = MainApplication._settingsService.AddOrUpdateValue(resource, value);
		}
	}
}
