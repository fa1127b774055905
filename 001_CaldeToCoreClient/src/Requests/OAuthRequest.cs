/*
 * Builds token requests for oauth/token in two forms. OAuthRequestV2 sends a body object and reads
 * OAuthDataV2 inside the usual response wrapper. OAuthRequest sends named parameters and reads
 * OAuthData directly. Each class has one constructor per grant: username and password, a client
 * token with a grant other than password, or a refresh token. The grant_type value is fixed text
 * in the password and refresh cases. In the client-token case it is grantType.ToString(), which
 * gives the enum member name, so GrantType.refresh_token becomes "refresh_token".
 */
using System;
using CaldeTo.Core.Client.Http;
using CaldeTo.Core.Client.Responses;
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Enums;

namespace CaldeTo.Core.Client.Requests
{
    public class OAuthRequestV2 : FenvolixBaseRequest<OAuthDataV2>
    {
        public OAuthRequestV2(string username, string password) : base("oauth/token")
        {
            this.Post().Content( new {
                Username = username,
                Password = password,
                Grant_type = "password"
            });
        }
        
        public OAuthRequestV2(string clientToken, GrantType grantType) : base("oauth/token")
        {
            // The password grant needs a username and password, so this constructor rejects it
            // with an ArgumentException before any body is set.
            if (grantType == GrantType.password)
            {
                throw new ArgumentException("Password grant not supported in this constructor.", nameof(grantType));
            }
            this.Post().Content( new {
                Client_token = clientToken,
                Grant_type = grantType.ToString()
            });
        }
        
        /// <summary>
        /// A single string argument picks the refresh-token grant, so this constructor and the
        /// two-argument ones cannot be confused.
        /// </summary>
        public OAuthRequestV2(string refreshToken) : base("oauth/token")
        {
            this.Post().Content( new {
                Refresh_token = refreshToken,
                Grant_type = "refresh_token"
            });
        }
    }
    
    public class OAuthRequest : FenvolixCustomBaseResponse<OAuthData>
    {   
        /// <summary>
        /// These getters keep the inputs of whichever constructor ran, and the others stay null.
        /// GrantType shows which grant was used.
        /// </summary>
        public string Username { get; }
        public string Password { get; }
        public string ClientToken { get; }
        public GrantType GrantType { get; }
        public string RefreshToken { get; }

        public OAuthRequest(string username, string password) : base("oauth/token")
        {
            this.GrantType = GrantType.password;
            this.Username = username;
            this.Password = password;
            this.Post().Parameter("username", username).Parameter("password", password).Parameter("grant_type", "password");
        }
        
        public OAuthRequest(string clientToken, GrantType grantType) : base ("oauth/token")
        {
            // This is the same guard as in OAuthRequestV2: a password grant must go through the
            // username and password constructor.
            if (grantType == GrantType.password)
            {
                throw new ArgumentException("Password grant not supported in this constructor.", nameof(grantType));
            }
            this.ClientToken = clientToken;
            this.GrantType = grantType;
            // The client token is sent under both the clientToken and client_token parameter
            // names.
            this.Post().Parameter("clientToken", clientToken).Parameter("client_token", clientToken).Parameter("grant_type", grantType.ToString());
        }
        
        public OAuthRequest(string refreshToken) : base ("oauth/token")
        {
            this.GrantType = GrantType.refresh_token;
            this.RefreshToken = refreshToken;
            this.Post().Parameter("refresh_token", refreshToken).Parameter("grant_type", "refresh_token");
        }
    }
}
