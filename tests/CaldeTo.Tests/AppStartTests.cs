using System.Linq;
using System.Threading.Tasks;
using AndroidHost;
using StubServer;
using Xunit;

namespace CaldeTo.Tests
{
    /// <summary>
    /// The app's start on the host: sign-in, the home screen, the stored session, logout and the
    /// shared chrome.
    /// </summary>
    [Collection("Backend")]
    public class AppStartTests
    {
        [Fact]
        public async Task SignInShowsTheServersErrorThenLandsOnTheHomeScreen()
        {
            // With no user given, StartAsync only launches the app, so with nothing stored the
            // splash leads to HomeActivity, where the sign-in fields are.
            await using var phone = await PhoneSession.StartAsync();
            Assert.StartsWith("== HomeActivity ==", phone.Shown);

            phone.SignIn("ana@example.com", "wrong");
            // A wrong password leaves the phone on HomeActivity and puts the server's refusal text
            // into errorText.
            Assert.Contains("#errorText \"The user name or password is incorrect.\"", phone.Shown);
            Assert.StartsWith("== HomeActivity ==", phone.Shown);

            phone.SignIn("ana@example.com", "ana-pass-1");
            Assert.StartsWith("== StartActivity ==", phone.Shown);
            Assert.Contains("#storeName \"Mercado Central\"", phone.Shown);
            Assert.Contains("#titleLbl \"Free delivery over $50\"", phone.Shown);
            Assert.Contains("#titleLbl \"Deli is open\"", phone.Shown);
        }

        [Fact]
        public async Task StoredSessionSkipsSignInUntilLogout()
        {
            await using var phone = await PhoneSession.StartAsync("ana@example.com", "ana-pass-1");

            // Restart starts from SplashActivity again with the same DataDirectory, so the stored
            // session goes straight to StartActivity.
            Assert.StartsWith("== StartActivity ==", phone.Restart());

            phone.Do("tap btnMenu", "tap profsignout");
            Assert.Contains("\"Are you sure you want to log out?\"", phone.Shown);
            // pick 0 chooses the first option of the confirmation dialog, the one that logs out.
            phone.Do("pick 0");
            Assert.StartsWith("== LoginActivity ==", phone.Shown);
            // After logout nothing is stored, so a restart lands on HomeActivity again.
            Assert.StartsWith("== HomeActivity ==", phone.Restart());
        }

        [Fact]
        public async Task AStoredSessionThatTheServerRefusesEndsOnTheSignInScreen()
        {
            await using var phone = await PhoneSession.StartAsync("ana@example.com", "ana-pass-1");
            await using var fresh = await BackendServer.StartAsync(0);

            // The fresh server knows neither token: the cart request and the refresh are refused.
            var shown = Phone.Start(Phone.LoadApp(), fresh.ApiUrl, phone.DataDirectory).Screen();
            Assert.StartsWith("== LoginActivity ==", shown);
            // The refusal ends quietly on LoginActivity, with no error text on the screen.
            Assert.DoesNotContain("error:", shown);
        }

        [Fact]
        public async Task SideMenuAndBottomBarStartTheirScreens()
        {
            await using var phone = await PhoneSession.StartAsync("ana@example.com", "ana-pass-1");

            Assert.StartsWith("== PaymentMethodsActivity ==", phone.Do("tap btnMenu", "tap profpayment"));
            // Each Restart returns the phone to StartActivity, so the next btnMenu tap starts from
            // the home screen.
            phone.Restart();
            Assert.StartsWith("== LocationsActivity ==", phone.Do("tap btnMenu", "tap proflocations"));
            phone.Restart();
            Assert.StartsWith("== NotificationActivity ==", phone.Do("tap notifyButton"));
            Assert.StartsWith("== StartActivity ==", phone.Do("tap homeButton"));
        }

        [Fact]
        public async Task EditProfileShowsTheRefusalThenSavesTheNameTheSideMenuGreets()
        {
            await using var phone = await PhoneSession.StartAsync("ana@example.com", "ana-pass-1");

            phone.Do("tap btnMenu", "tap editProfile");
            Assert.StartsWith("== EditProfileActivity ==", phone.Shown);
            // The form opens with the profile's stored birth date already filled in.
            Assert.Contains("#birthDate [04/12/1990]", phone.Shown);

            // Typing nothing after the field name clears the first name, and the save refuses it.
            phone.Do("type firstName ", "tap saveProfileButton");
            Assert.Contains("> toast: A first name is required.", phone.Shown);

            phone.Do("type firstName Anabel", "tap saveProfileButton");
            Assert.Contains("> toast: Your profile was saved.", phone.Shown);
            // The greeting word varies, so the pattern accepts any word before the new first name
            // that the side menu now shows.
            Assert.Matches("#profileName \"Good \\w+, Anabel!\"", phone.Do("tap homeButton", "tap btnMenu"));
        }

        [Fact]
        public async Task ContactShowsTheRefusalThenSendsATicketToTheStoresSupport()
        {
            await using var phone = await PhoneSession.StartAsync("ana@example.com", "ana-pass-1");

            // Sending with the subject and the message both empty shows the refusal toast.
            phone.Do("tap btnMenu", "tap profcontact", "tap sendTicketButton");
            Assert.StartsWith("== ContactActivity ==", phone.Shown);
            Assert.Contains("> toast: A subject, a message and an email address are required.", phone.Shown);

            phone.Do("type ticketSubject Late order", "type ticketMessage My order has not arrived.", "tap sendTicketButton");
            // The ticket id varies, so only its tk- prefix is fixed; the store name and the reply
            // address come from the signed-in session.
            Assert.Matches("> toast: Ticket tk-\\w+ was sent to Mercado Central support. The answer will go to ana@example.com.", phone.Shown);
        }

        [Fact]
        public async Task SuperUserSwitchesTheApiAddressForTheNextStart()
        {
            // The admin account's side menu offers apiUrlLabel, which edits the API address.
            await using var phone = await PhoneSession.StartAsync("admin@example.com", "admin-pass-1");
            await using var other = await BackendServer.StartAsync(0);

            phone.Do("tap btnMenu", "tap apiUrlLabel", "type _ " + other.ApiUrl, "button Ok");
            // A null ApiUrl with the same DataDirectory makes the app use the address saved
            // through the dialog, so its /apps/ requests reach the other server.
            Phone.Start(Phone.LoadApp(), null, phone.DataDirectory);

            Assert.Contains(other.Requests, r => r.Path.Contains("/apps/"));
        }
    }
}
