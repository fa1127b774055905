using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using CaldeTo.Core.Client.Requests;
using CaldeTo.Core.Data;
using CaldeTo.Core.Helpers;
using Xunit;

namespace CaldeTo.Tests
{
    /// <summary>
    /// Sign-in, token refresh and request headers through FenvolixService against the stand-in.
    /// </summary>
    [Collection("Backend")]
    public class SessionTests
    {
        [Fact]
        public async Task PasswordLoginGivesSessionAndServerState()
        {
            await using (var backend = await Backend.StartAsync())
            {
                var response = await backend.Service.LoginAsync(new OAuthRequest("ana@example.com", "ana-pass-1"));

                Assert.True(response.IsSuccessStatusCode);
                Assert.True(backend.Service.IsAuthenticated);
                Assert.Equal("1001", backend.Service.CurrentState.Profile.Id);
                Assert.Equal("26810100", backend.Service.CurrentState.Profile.FriendCode);
                Assert.Equal(11.5, backend.Service.CurrentState.TotalTax);
            }
        }

        [Fact]
        public async Task WrongPasswordGivesServerErrorAndNoSession()
        {
            await using (var backend = await Backend.StartAsync())
            {
                var response = await backend.Service.LoginAsync(new OAuthRequest("ana@example.com", "not-her-password"));

                Assert.False(response.IsSuccessStatusCode);
                Assert.Equal("The user name or password is incorrect.", response.DeserializedResponse.Error);
                Assert.False(backend.Service.IsAuthenticated);
                Assert.Null(backend.Service.AccessToken);
            }
        }

        [Fact]
        public async Task ExpiredAccessTokenIsRefreshedAndRequestResent()
        {
            await using (var backend = await Backend.StartAsync())
            {
                backend.Server.TokenLifetime = TimeSpan.FromSeconds(1);
                await backend.SignInAsync("ana@example.com", "ana-pass-1");
                var firstToken = backend.Service.AccessToken;
                backend.Server.TokenLifetime = TimeSpan.FromHours(1);
                await Task.Delay(1500);

                Assert.True(await DataServices.LoadUserCards());

                Assert.NotEqual(firstToken, backend.Service.AccessToken);
                Assert.Equal("card-1", Helper.globalPaymentMethodList.Single().Id);
                var trail = backend.Server.Requests.Skip(1).Select(r => r.Method + " " + r.Path + " " + r.Status).ToList();
                Assert.Equal(new[] { "GET /apps/users/me/cards 401", "POST /apps/oauth/token 200", "GET /apps/users/me/cards 200" }, trail);
            }
        }

        [Fact]
        public async Task TypedRequestCarriesAuthorizationGeoAndDeviceHeaders()
        {
            await using (var backend = await Backend.StartAsync("ana@example.com", "ana-pass-1"))
            {
                Assert.NotNull(await DataServices.GetStore("b1"));

                var headers = backend.Server.Requests.Last().Headers;
                Assert.Equal("Bearer " + backend.Service.AccessToken, headers["Authorization"]);
                Assert.Equal(18.45.ToString(CultureInfo.CurrentCulture) + ", " + (-66.065).ToString(CultureInfo.CurrentCulture), headers["X-Geo-Location"]);
                Assert.Equal("Pixel 7", headers["Device-Model"]);
                Assert.Equal("device-42", headers["Device-Id"]);
                Assert.Equal("Android", headers["Device-Platform"]);
                Assert.Equal("1.0.0", headers["Device-AppVersion"]);
            }
        }
    }
}
