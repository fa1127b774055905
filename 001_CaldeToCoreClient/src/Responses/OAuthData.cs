/*
 * Two shapes for token responses: OAuthData maps snake_case JSON names such as access_token
 * through JsonProperty attributes, while OAuthDataV2 has no attributes and so matches names like
 * AccessToken directly.
 */
using Newtonsoft.Json;
using CaldeTo.Core.Client.Models;

namespace CaldeTo.Core.Client.Responses
{
    public class OAuthData
    {
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }
        public string Error { get; set; }
        /// <summary>
        /// ExpiresIn is a plain int, so a response without expires_in leaves it at 0.
        /// </summary>
        [JsonProperty("expires_in")]
        public int ExpiresIn { get; set; }
        [JsonProperty("refresh_token")]
        public string RefreshToken { get; set; }
        public StateVariable State { get; set; }
        [JsonProperty("token_type")]
        public string TokenType { get; set; }
    }

    public class OAuthDataV2
    {
        public string AccessToken { get; set; }
        public string Error { get; set; }
        public int ExpiresIn { get; set; }
        public string RefreshToken { get; set; }
        public StateVariable State { get; set; }
        public string TokenType { get; set; }
    }
}
