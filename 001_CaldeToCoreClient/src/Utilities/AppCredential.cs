/*
 * Holds one set of login credentials as four settable strings, all filled in by the constructor.
 */
namespace CaldeTo.Core.Client.Utilities
{
    public class AppCredential
    {
        /// <summary>
        /// Stores each argument as given, with no null or empty checks.
        /// </summary>
        public AppCredential(string username, string password, string accessToken,string refreshToken)
        {
            Username = username;
            Password = password;
            AccessToken = accessToken;
            RefreshToken = refreshToken;
        }

        public string Username { get; set; }
        public string Password { get; set; }
        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }
    }
}
