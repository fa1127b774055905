using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using AndroidHost;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Helpers;
using StubServer;
using Xunit;

namespace CaldeTo.Tests
{
    /// <summary>
    /// The app started from SplashActivity on the host, against a fresh backend stand-in on a free
    /// loopback port, with the phone's settings in a new folder.
    /// </summary>
    public sealed class PhoneSession : IAsyncDisposable
    {
        public BackendServer Server { get; private set; }

        public Phone Phone { get; private set; }

        public string DataDirectory { get; private set; }

        /// <summary>
        /// What the phone showed after the last command.
        /// </summary>
        public string Shown { get; private set; }

        public static async Task<PhoneSession> StartAsync(string user = null, string password = null)
        {
            // A new app process: the app's static state (the cart and the order being placed)
            // starts empty, as it would.
            Helper.globalCartItemsList.Clear();
            Helper.globalCloudCart.Clear();
            Helper.HasCloudCart = false;
            Helper.Cart = new CartObject();
            Helper.finalOrder = new NewOrder();
            Helper.Coupon = null;
            Helper.LastSelectedLocation = null;
            var session = new PhoneSession
            {
                Server = await BackendServer.StartAsync(0),
                DataDirectory = Path.Combine(Path.GetTempPath(), "caldeto-phone-" + Guid.NewGuid().ToString("N"))
            };
            session.Restart();
            if (user != null)
            {
                session.SignIn(user, password);
                Assert.Contains("== StartActivity ==", session.Shown);
            }
            return session;
        }

        /// <summary>
        /// Starts the app again from SplashActivity, keeping the phone's settings.
        /// </summary>
        public string Restart()
        {
            Phone = Phone.Start(Phone.LoadApp(), Server.ApiUrl, DataDirectory);
            return Shown = Phone.Screen();
        }

        public string Do(params string[] commands)
        {
            foreach (var command in commands)
            {
                Shown = Phone.Execute(command);
            }
            return Shown;
        }

        /// <summary>
        /// Waits out the store screen's loading indicator: it stops a second after the screen drew
        /// its departments, through a delay the host cannot see, and Back is ignored until then.
        /// </summary>
        public string WaitForStoreScreen()
        {
            Thread.Sleep(1200);
            return Do("wait");
        }

        public string SignIn(string user, string password)
        {
            return Do("type userName " + user, "type password " + password, "tap signInButton");
        }

        public async ValueTask DisposeAsync()
        {
            await Server.DisposeAsync();
            try
            {
                Directory.Delete(DataDirectory, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
