using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CaldeTo.Core.Client.Requests;
using CaldeTo.Core.Client.Services;
using CaldeTo.Core.Client.Utilities;
using CaldeTo.Core.Helpers;
using StubServer;
using Xunit;

namespace CaldeTo.Tests
{
    /// <summary>
    /// Tests that share the library's static Helper state run one at a time.
    /// </summary>
    [CollectionDefinition("Backend", DisableParallelization = true)]
    public class BackendCollection
    {
    }

    /// <summary>
    /// A fresh backend stand-in on a free loopback port, with the library pointed at it and a
    /// FenvolixService created the way the app's start creates it.
    /// </summary>
    public sealed class Backend : IAsyncDisposable
    {
        public BackendServer Server { get; private set; }

        public FenvolixService Service { get; private set; }

        /// <summary>
        /// Starts the server; signs in when a user name is given.
        /// </summary>
        public static async Task<Backend> StartAsync(string user = null, string password = null)
        {
            var backend = new Backend { Server = await BackendServer.StartAsync(0) };
            Helper.ApiUrl = backend.Server.ApiUrl;
            // A fresh start of the app: no session kept in memory by an earlier test.
            Helper.Credentials = null;
            backend.Service = new FenvolixService(new MemoryCredentials(), new MemorySettings(), new FixedLocation(), "Pixel 7", "device-42", "Android", "Claro", "1.0.0", "02:00:00:00:00:00", "10.0.2.16", "subscription-key");
            Helper._fenvolixService = backend.Service;
            if (user != null)
            {
                await backend.SignInAsync(user, password);
            }
            return backend;
        }

        /// <summary>
        /// Signs in with a password, as the sign-in screen does.
        /// </summary>
        public async Task SignInAsync(string user, string password)
        {
            var response = await Service.LoginAsync(new OAuthRequest(user, password));
            Assert.True(Service.IsAuthenticated, response?.DeserializedResponse?.Error);
        }

        public async ValueTask DisposeAsync()
        {
            await Server.DisposeAsync();
        }
    }

    /// <summary>
    /// Keeps the tokens in memory (the app keeps them in the device's secure store).
    /// </summary>
    sealed class MemoryCredentials : ICredentialUtility
    {
        readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public AppCredential GetCredentials()
        {
            values.TryGetValue("authAccessToken", out var access);
            values.TryGetValue("authRefreshToken", out var refresh);
            return new AppCredential("", "", access, refresh);
        }

        public void SaveCredentials(string resource, string value)
        {
            values[resource] = value;
        }

        public void DeleteCredentials(string resource)
        {
            values.Remove(resource);
        }
    }

    /// <summary>
    /// Keeps settings in memory (the app keeps them in shared preferences).
    /// </summary>
    sealed class MemorySettings : ISettingsUtility
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public bool Exists(string key, SettingsStrategy strategy = SettingsStrategy.Local)
        {
            return values.ContainsKey(key);
        }

        public void Remove(string key, SettingsStrategy strategy = SettingsStrategy.Local)
        {
            values.Remove(key);
        }

        public void Write<T>(string key, T value, SettingsStrategy strategy = SettingsStrategy.Local)
        {
            values[key] = value;
        }

        public T Read<T>(string key, T otherwise, SettingsStrategy strategy = SettingsStrategy.Local)
        {
            return values.TryGetValue(key, out var value) ? (T)value : otherwise;
        }
    }

    /// <summary>
    /// A device standing in Santurce, San Juan.
    /// </summary>
    sealed class FixedLocation : ILocationUtility
    {
        public Task<bool> GetCurrectLocationAsync()
        {
            Helper.currentLat = 18.4500;
            Helper.currentLon = -66.0650;
            return Task.FromResult(true);
        }
    }
}
