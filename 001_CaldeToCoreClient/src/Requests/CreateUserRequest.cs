/*
 * Builds a POST that creates a user account in one of two ways: with a password, or with a client
 * token and a grant type. Both constructors send the same profile fields, turning the gender and
 * language enums into their member names and sending the language under the PreferredLanguage key.
 */
namespace CaldeTo.Core.Client.Requests {
    using CaldeTo.Core.Client.Enums;
    using CaldeTo.Core.Client.Extensions;
    using Newtonsoft.Json;
    using System;
    using System.Net.Http;
    using System.Web;
    
    public class CreateUserRequest : FenvolixBaseRequest {
        
        public CreateUserRequest(string username, string email, Gender gender, Language lang, string firstName, string lastName, string avatar, string phoneNumber, string password) : 
                base("users") {
            this.Post().Parameter("username", username).Parameter("email", email).Parameter("gender", gender.ToString()).Parameter("PreferredLanguage", lang.ToString()).Parameter("firstName", firstName).Parameter("lastName", lastName).Parameter("avatar", avatar).Parameter("phoneNumber", phoneNumber).Parameter("password", password);
        }
        
        public CreateUserRequest(string username, string email, Gender gender, Language lang, string firstName, string lastName, string avatar, string phoneNumber, string clientToken, GrantType grantType) : 
                base("users") {
            // The token constructor refuses the password grant and throws an ArgumentException
            // naming grantType; the first constructor covers that case.
            if ((grantType == GrantType.password)) {
                throw new System.ArgumentException("Password grant not supported in this constructor.", "grantType");
            }
            // Unlike the first constructor, this one sends clientToken and granttype and no
            // password.
            this.Post().Parameter("username", username).Parameter("email", email).Parameter("gender", gender.ToString()).Parameter("PreferredLanguage", lang.ToString()).Parameter("firstName", firstName).Parameter("lastName", lastName).Parameter("phoneNumber", phoneNumber).Parameter("clientToken", clientToken).Parameter("avatar", avatar).Parameter("granttype", grantType.ToString());
        }
    }
}
