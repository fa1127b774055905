using System;
using System.Linq;
using System.Threading.Tasks;
using CaldeTo.Core.Client.Requests;
using CaldeTo.Core.Data;
using CaldeTo.Core.Helpers;
using Version.Plugin;
using Xamarin.Essentials;
using Xunit;

namespace CaldeTo.Tests
{
    /// <summary>
    /// What the library keeps after sign-in and a token refresh, through FenvolixService against the
    /// stand-in, and the headers the app's start has the library send.
    /// </summary>
    [Collection("Backend")]
    public class SessionTests
    {
        [Fact]
        public async Task PasswordLoginKeepsTheSessionAndTheServersState()
        {
            // No user is passed, so the login below is the first one on this service.
            await using (var backend = await Backend.StartAsync())
            {
                var response = await backend.Service.LoginAsync(new OAuthRequest("ana@example.com", "ana-pass-1"));

                Assert.True(response.IsSuccessStatusCode);
                Assert.True(backend.Service.IsAuthenticated);
                Assert.Equal("1001", backend.Service.CurrentState.Profile.Id);
                // CurrentState also holds server values, such as a TotalTax of 11.5 for this user.
                Assert.Equal(11.5, backend.Service.CurrentState.TotalTax);
            }
        }

        [Fact]
        public async Task ExpiredAccessTokenIsRefreshedAndRequestResent()
        {
            await using (var backend = await Backend.StartAsync())
            {
                // The one-second lifetime is set only while signing in, and an hour is restored
                // before the wait so the refreshed token stays valid.
                backend.Server.TokenLifetime = TimeSpan.FromSeconds(1);
                await backend.SignInAsync("ana@example.com", "ana-pass-1");
                var firstToken = backend.Service.AccessToken;
                backend.Server.TokenLifetime = TimeSpan.FromHours(1);
                // Waiting 1.5 seconds lets the first token pass its one-second lifetime.
                await Task.Delay(1500);

                Assert.True(await DataServices.LoadUserCards());

                Assert.NotEqual(firstToken, backend.Service.AccessToken);
                Assert.Equal("card-1", Helper.globalPaymentMethodList.Single().Id);
                // Skip(1) drops the sign-in request, leaving the refused cards call, the refresh
                // and the resent call.
                var trail = backend.Server.Requests.Skip(1).Select(r => r.Method + " " + r.Path + " " + r.Status).ToList();
                Assert.Equal(new[] { "GET /apps/users/me/cards 401", "POST /apps/oauth/token 200", "GET /apps/users/me/cards 200" }, trail);
            }
        }

        [Fact]
        public async Task RequestsCarryTheTokenLocationAndDeviceValuesTheAppHandsTheLibrary()
        {
            await using var phone = await PhoneSession.StartAsync("ana@example.com", "ana-pass-1");

            // The last request with an Authorization header shows what a signed-in request
            // carries.
            var headers = phone.Server.Requests.Last(r => r.Headers.ContainsKey("Authorization")).Headers;
            Assert.Equal("Bearer " + Helper._fenvolixService.AccessToken, headers["Authorization"]);
            Assert.NotEqual(0, Helper.currentLat);
            // Latitude and longitude are each in their default ToString form, joined by a comma
            // and a space.
            Assert.Equal(Helper.currentLat.ToString() + ", " + Helper.currentLon.ToString(), headers["X-Geo-Location"]);
            Assert.Equal(DeviceInfo.Model, headers["Device-Model"]);
            Assert.Equal(DeviceInfo.Platform.ToString(), headers["Device-Platform"]);
            Assert.Equal(CrossVersion.Current.Version, headers["Device-AppVersion"]);
            Assert.False(string.IsNullOrEmpty(headers["Device-Id"]));
        }
    }
}
