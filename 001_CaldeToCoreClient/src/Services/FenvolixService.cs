/*
 * Keeps the client's signed-in session: an access token, a refresh token and a StateVariable,
 * stored through the settings and credential utilities and attached to every outgoing request. The
 * constructor restores the session from stored credentials, and falls back to Helper.Credentials
 * when the stored access token is empty. LoginAsync and RefreshAsync obtain tokens and on success
 * both go through Login, which updates memory, both stores and Helper.Credentials together. A
 * refused refresh calls Logout and raises RefreshTokenExpired. The two SendAsync overloads refresh
 * the location, then add geo, bearer, device, key and language headers. On a 401 while signed in
 * they run RefreshAsync and resend the same request once.
 */
using System;
using System.Globalization;
using System.Net;
using System.Threading.Tasks;
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Enums;
using CaldeTo.Core.Client.Http;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Requests;
using CaldeTo.Core.Client.Responses;
using CaldeTo.Core.Client.Services;
using CaldeTo.Core.Client.Utilities;
using CaldeTo.Core.Helpers;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;

namespace CaldeTo.Core.Client.Services
{
    public class FenvolixService : IFenvolixService
    {
        /// <summary>
        /// When true, LoginAsync and RefreshAsync try the OAuthRequestV2 flow first. When false,
        /// which is its default value, only the OAuthRequest flow runs.
        /// </summary>
        bool useNewLogin;
        /// <summary>
        /// Bearer token for outgoing requests. Together with a non-null CurrentState it decides
        /// IsAuthenticated.
        /// </summary>
        string _accessToken;
        StateVariable _currentState;
        readonly ICredentialUtility _credentialUtility;
        readonly ISettingsUtility _settingsUtility;
        readonly ILocationUtility locationUtility;

        /// <summary>
        /// Sent by RefreshAsync to renew the access token. It is set from stored credentials in the
        /// constructor or by Login.
        /// </summary>
        string _refreshToken;
        /// <summary>
        /// Device and app values copied from the constructor. SendAsync and RefreshAsync send them
        /// as Device-* headers, while LoginAsync sends none of them.
        /// </summary>
        string _model;
        string _id;
        string _platform;
        string _carrier;
        string _appVersion;
        string _mac;
        string _ip;
        /// <summary>
        /// Sent as Ocp-Apim-Subscription-Key by every method here that builds a request, LoginAsync
        /// included.
        /// </summary>
        string _subscriptionKey;

        /// <summary>
        /// Raised after a refused refresh, once Logout has already cleared the session.
        /// </summary>
        public event EventHandler RefreshTokenExpired;

        /// <summary>
        /// Device values are kept even when no credentials are stored, so anonymous requests still
        /// carry the device headers. State and tokens are restored only when credentials exist.
        /// </summary>
        public FenvolixService(ICredentialUtility credentialUtility, ISettingsUtility settingsUtility, ILocationUtility locationUtility, string model, string id, string platform, string carrier, string appVersion, string mac, string ip, string subscriptionKey)
        {
            _credentialUtility = credentialUtility;
            _settingsUtility = settingsUtility;
            this.locationUtility = locationUtility;

            var credentials = _credentialUtility.GetCredentials();
            _model = model;
            _id = id;
            _platform = platform;
            _carrier = carrier;
            _appVersion = appVersion;
            _ip = ip;
            _mac = mac;
            _subscriptionKey = subscriptionKey;

            // Without stored credentials the constructor stops here. State and tokens then stay
            // null until a login sets them.
            if (credentials == null)
                return;

            // Stored state is read with a null default. Credentials without a saved "state" entry
            // therefore leave IsAuthenticated false even when a token is present.
            CurrentState = _settingsUtility.Read<StateVariable>("state", null);

            // Example: stored credentials with an empty AccessToken, plus a Helper.Credentials
            // written by an earlier Login in the same process, give the tokens from Helper
            // instead.
            if (String.IsNullOrEmpty(credentials.AccessToken) && Helper.Credentials != null)
                credentials = Helper.Credentials; //Restore login from memory
            _accessToken = credentials.AccessToken;
            _refreshToken = credentials.RefreshToken;
        }

        #region IFenvolixService implementation

        /// <summary>
        /// The setter is private. Every assignment, including the null from Logout, raises
        /// PropertyChanged for CurrentState.
        /// </summary>
        public StateVariable CurrentState
        {
            get
            {
                return _currentState;
            }
            private set
            {
                _currentState = value;
                OnPropertyChanged(nameof(CurrentState));
            }
        }

        /// <summary>
        /// Read-only view of the in-memory token. It is null before any login and after Logout.
        /// </summary>
        public string AccessToken => _accessToken;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Both parts are required. A token with null state, or state with an empty token, counts
        /// as signed out, and SendAsync then strips any Authorization header.
        /// </summary>
        public bool IsAuthenticated
        {
            get
            {
                return !String.IsNullOrEmpty(_accessToken) && CurrentState != null;
            }
        }

        /// <summary>
        /// Commits a new session: memory first, then the settings store, the credential store and
        /// Helper.Credentials, so all four agree afterwards. LoginAsync and RefreshAsync call it on
        /// success.
        /// </summary>
        public void Login(StateVariable state, string token, string refreshToken)
        {
            CurrentState = state;
            _accessToken = token;
            _refreshToken = refreshToken;

            //Save Access Token and state

            _settingsUtility.Write<StateVariable>("state", state);
            // These keys must match the ones Logout deletes.
            _credentialUtility.SaveCredentials("authAccessToken", token);
            _credentialUtility.SaveCredentials("authRefreshToken", refreshToken);
            // The constructor falls back to this in-memory copy when the stored access token is
            // empty.
            Helper.Credentials = new AppCredential("", "", token, refreshToken);

        }

        /// <summary>
        /// Tries the V2 flow when useNewLogin is set, then the request's own flow. It returns null
        /// only when that second flow throws.
        /// </summary>
        public async Task<RestResponse<OAuthData>> LoginAsync(OAuthRequest request)
        {
            if (this.useNewLogin)
            {
                try
                {
                    OAuthRequestV2 v2request = null;
                    // Password grants carry the username and password. Any other grant type sends
                    // the client token together with that grant type.
                    if (request.GrantType == GrantType.password)
                    {
                        v2request = new OAuthRequestV2(request.Username, request.Password);
                    }
                    else v2request = new OAuthRequestV2(request.ClientToken, request.GrantType);
                    // A failure to add the key is caught and ignored, and the request is still
                    // built and sent.
                    try
                    {
                        v2request.Header("Ocp-Apim-Subscription-Key", _subscriptionKey);
                    }
                    catch (Exception e)
                    {
                       
                    }
                    // TwoLetterISOLanguageName turns a culture such as en-US into en, so only the
                    // language part is sent.
                    v2request.Header("Accept-Language", CultureInfo.CurrentCulture.TwoLetterISOLanguageName);
                    v2request.Header("x-api-key", "YOUR_X_API_KEY");

                    var response = await v2request.ToResponseAsync();
                    // Two cases leave this block without a return: a non-success status, and an
                    // exception, which is reported to App Center. Both fall through to the
                    // original request below.
                    if (response.IsSuccessStatusCode)
                    {
                        // Login runs only when the envelope Error is empty, yet the mapped data is
                        // returned either way. The caller must check Error itself.
                        if (string.IsNullOrEmpty(response.DeserializedResponse.Error))
                            Login(response.DeserializedResponse.Data.State, response.DeserializedResponse.Data.AccessToken, response.DeserializedResponse.Data.RefreshToken);
                        // The V2 payload is copied field by field into OAuthData, so both flows
                        // return the same RestResponse<OAuthData> type. Error here comes from
                        // Data, not from the envelope.
                        var data = new OAuthData
                        {
                            State = response.DeserializedResponse.Data.State,
                            AccessToken = response.DeserializedResponse.Data.AccessToken,
                            Error = response.DeserializedResponse.Data.Error,
                            ExpiresIn = response.DeserializedResponse.Data.ExpiresIn,
                            RefreshToken = response.DeserializedResponse.Data.RefreshToken,
                            TokenType = response.DeserializedResponse.Data.TokenType
                        };
                        return new RestResponse<OAuthData>(null, data)
                        {
                            IsSuccessStatusCode = response.IsSuccessStatusCode,
                            StatusCode = response.StatusCode,
                            ReasonPhrase = response.ReasonPhrase
                        };
                    }
                }
                catch (Exception ex)
                {
                    Crashes.TrackError(ex);
                }
            }


            // Original flow: the request's own grant is sent with the subscription key, language
            // and x-api-key headers, but with no device headers.
            try
            {
                try
                {
                    request.Header("Ocp-Apim-Subscription-Key", _subscriptionKey);
                }
                catch (Exception e)
                {

                }
                request.Header("Accept-Language", CultureInfo.CurrentCulture.TwoLetterISOLanguageName);
                request.Header("x-api-key", "YOUR_X_API_KEY");

                var response = await request.ToResponseAsync();
                // The session is stored only when the status is a success and Error is empty. The
                // raw response is returned either way.
                if (response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error))
                    Login(response.DeserializedResponse.State, response.DeserializedResponse.AccessToken, response.DeserializedResponse.RefreshToken);
                return response;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                // Null means the call threw, and the caller gets no status to inspect.
                return null;
            }
        }

        /// <summary>
        /// Clears the in-memory token and state, the two credential entries and Helper.Credentials.
        /// _refreshToken and the saved "state" setting are left as they are.
        /// </summary>
        public void Logout()
        {
            // Setting state to null raises PropertyChanged and makes IsAuthenticated false at
            // once.
            CurrentState = null;
            _accessToken = null;
            _credentialUtility.DeleteCredentials("authAccessToken");
            _credentialUtility.DeleteCredentials("authRefreshToken");
            Helper.Credentials = null;
        }

        /// <summary>
        /// Fetches a fresh StateVariable through the generic SendAsync and swaps it in. Every
        /// failure is swallowed and leaves the old state in place, including a null response, which
        /// throws on its first read.
        /// </summary>
        public async Task RefreshStateAndProfile()
        {
            try
            {
                var response = await SendAsync<StateRefreshAsyncRequest, StateVariable>(new StateRefreshAsyncRequest());
                if (response.IsSuccessStatusCode && String.IsNullOrEmpty(response.DeserializedResponse.Error))
                {
                    // Profile.Roles is read before CurrentState is replaced. A missing Profile
                    // therefore throws here, and the old state stays.
                    var roles = response.DeserializedResponse.Data.Profile.Roles;
                    CurrentState = response.DeserializedResponse.Data;
                    // The settings write runs on a background task that is not awaited, so this
                    // method can return before the new state is saved. Write errors are discarded.
                    var test = Task.Run(() => { 
                        try
                        {
                            _settingsUtility.Write<StateVariable>("state", CurrentState);
                        }
                        catch (Exception ex)
                        {

                        }
                    });
                }
            }
            catch(Exception ex)
            {

            }
        }

        /// <summary>
        /// Renews the access token from _refreshToken. With useNewLogin the V2 request is tried
        /// first and the V1 request is the fallback; without it, only V1 runs. A refused V1 refresh
        /// calls Logout and raises RefreshTokenExpired.
        /// </summary>
        public async Task<RestResponse<OAuthData>> RefreshAsync()
        {
            if (this.useNewLogin)
            {
                try
                {
                    // Uses the refresh token held in memory, which was loaded by the constructor
                    // or last written by Login.
                    var v2request = new OAuthRequestV2(_refreshToken);
                    try
                    {
                        v2request.Header("Ocp-Apim-Subscription-Key", _subscriptionKey);
                    }
                    catch (Exception ex)
                    {

                    }
                    try
                    {
                        v2request.Header("Device-Platform", _platform);
                    }
                    catch (Exception ex)
                    {

                    }
                    try
                    {
                        v2request.Header("Device-Model", _model);
                    }
                    catch (Exception ex)
                    {

                    }
                    try
                    {
                        v2request.Header("Device-Id", _id);
                    }
                    catch (Exception ex)
                    {

                    }
                    try
                    {
                        v2request.Header("Device-Carrier", _carrier);
                    }
                    catch (Exception ex)
                    {

                    }
                    try
                    {
                        v2request.Header("Device-AppVersion", _appVersion);
                    }
                    catch (Exception ex)
                    {

                    }
                    try
                    {
                        v2request.Header("Device-Ip", _ip);
                    }
                    catch (Exception ex)
                    {

                    }
                    try
                    {
                        v2request.Header("Device-Mac", _mac);
                    }
                    catch (Exception ex)
                    {

                    }
                    try
                    {
                        v2request.Header("x-api-key", "YOUR_X_API_KEY");
                    }
                    catch (Exception ex)
                    {

                    }
                    try
                    {
                        v2request.Header("Accept-Language", CultureInfo.CurrentCulture.TwoLetterISOLanguageName);
                    }
                    catch (Exception ex)
                    {

                    }

                    // This call sits outside the inner try. A throw here goes to the outer catch,
                    // and the method returns null.
                    var response = await v2request.ToResponseAsync();
                    try
                    {
                        // On a V2 success Login stores the new tokens before
                        // RefreshStateAndProfile runs below, so that follow-up request is sent
                        // with the new bearer token.
                        if (response.IsSuccessStatusCode && String.IsNullOrEmpty(response.DeserializedResponse.Error))
                            Login(response.DeserializedResponse.Data.State, response.DeserializedResponse.Data.AccessToken, response.DeserializedResponse.Data.RefreshToken);
                        else
                        {
                            // Fallback when V2 is refused or reports an Error: the same refresh
                            // token is sent through OAuthRequest with the full header set.
                            var v1request = new OAuthRequest(_refreshToken);
                            

                            try
                            {
                                v1request.Header("Ocp-Apim-Subscription-Key", _subscriptionKey);
                            }
                            catch (Exception ex)
                            {

                            }
                            try
                            {
                                v1request.Header("Device-Platform", _platform);
                            }
                            catch (Exception ex)
                            {

                            }
                            try
                            {
                                v1request.Header("Device-Model", _model);
                            }
                            catch (Exception ex)
                            {

                            }
                            try
                            {
                                v1request.Header("Device-Id", _id);
                            }
                            catch (Exception ex)
                            {

                            }
                            try
                            {
                                v1request.Header("Device-Carrier", _carrier);
                            }
                            catch (Exception ex)
                            {

                            }
                            try
                            {
                                v1request.Header("Device-AppVersion", _appVersion);
                            }
                            catch (Exception ex)
                            {

                            }
                            try
                            {
                                v1request.Header("Device-Ip", _ip);
                            }
                            catch (Exception ex)
                            {

                            }
                            try
                            {
                                v1request.Header("Device-Mac", _mac);
                            }
                            catch (Exception ex)
                            {

                            }
                            try
                            {
                                v1request.Header("x-api-key", "YOUR_X_API_KEY");
                            }
                            catch (Exception ex)
                            {

                            }
                            try
                            {
                                v1request.Header("Accept-Language", CultureInfo.CurrentCulture.TwoLetterISOLanguageName);
                            }
                            catch (Exception ex)
                            {

                            }

                            var respons2 = await v1request.ToResponseAsync();
                            if (respons2.IsSuccessStatusCode && string.IsNullOrEmpty(respons2.DeserializedResponse.Error))
                                Login(respons2.DeserializedResponse.State, respons2.DeserializedResponse.AccessToken, respons2.DeserializedResponse.RefreshToken);
                            else
                            {
                                // Both refresh attempts failed, so the session is ended before
                                // listeners are told.
                                Logout();
                                RefreshTokenExpired?.Invoke(this, EventArgs.Empty);
                            }
                            // Returning here skips RefreshStateAndProfile and the V2 mapping, so
                            // the caller gets the V1 response as is.
                            return respons2;
                        }
                    }
                    catch(Exception ex)
                    {

                    }
                    // Reached after a V2 success, and also when the inner block threw, because its
                    // catch lets execution continue here. RefreshStateAndProfile goes through
                    // SendAsync, so a 401 there starts another RefreshAsync.
                    await RefreshStateAndProfile();

                    // Same field-by-field mapping as in LoginAsync, so callers of both methods
                    // read one shape.
                    var data = new OAuthData
                    {
                        State = response.DeserializedResponse.Data.State,
                        AccessToken = response.DeserializedResponse.Data.AccessToken,
                        Error = response.DeserializedResponse.Data.Error,
                        ExpiresIn = response.DeserializedResponse.Data.ExpiresIn,
                        RefreshToken = response.DeserializedResponse.Data.RefreshToken,
                        TokenType = response.DeserializedResponse.Data.TokenType
                    };
                    return new RestResponse<OAuthData>(null, data)
                    {
                        IsSuccessStatusCode = response.IsSuccessStatusCode,
                        StatusCode = response.StatusCode,
                        ReasonPhrase = response.ReasonPhrase
                    };

                }
                catch (Exception ex)
                {
                    // Any exception in the V2 branch yields null, without Logout and without
                    // RefreshTokenExpired.
                    return null;
                }
            }
            else
            {
                // The only path when useNewLogin is false. Header failures are ignored, but
                // ToResponseAsync has no catch here, so an exception from the send reaches the
                // caller.
                var request = new OAuthRequest(_refreshToken);
                try
                {
                    request.Header("Ocp-Apim-Subscription-Key", _subscriptionKey);
                }
                catch (Exception ex)
                {

                }
                try
                {
                    request.Header("Device-Platform", _platform);
                }
                catch (Exception ex)
                {

                }
                try
                {
                    request.Header("Device-Model", _model);
                }
                catch (Exception ex)
                {

                }
                try
                {
                    request.Header("Device-Id", _id);
                }
                catch (Exception ex)
                {

                }
                try
                {
                    request.Header("Device-Carrier", _carrier);
                }
                catch (Exception ex)
                {

                }
                try
                {
                    request.Header("Device-AppVersion", _appVersion);
                }
                catch (Exception ex)
                {

                }
                try
                {
                    request.Header("Device-Ip", _ip);
                }
                catch (Exception ex)
                {

                }
                try
                {
                    request.Header("Device-Mac", _mac);
                }
                catch (Exception ex)
                {

                }
                try
                {
                    request.Header("x-api-key", "YOUR_X_API_KEY");
                }
                catch (Exception ex)
                {

                }
                try
                {
                    request.Header("Accept-Language", CultureInfo.CurrentCulture.TwoLetterISOLanguageName);
                }
                catch (Exception ex)
                {

                }

                var respons2 = await request.ToResponseAsync();
                // Success needs both a success status and an empty Error. If either is missing,
                // the session ends.
                if (respons2.IsSuccessStatusCode && string.IsNullOrEmpty(respons2.DeserializedResponse.Error))
                    Login(respons2.DeserializedResponse.State, respons2.DeserializedResponse.AccessToken, respons2.DeserializedResponse.RefreshToken);
                else
                {
                    // The refused response is still returned below. SendAsync then copies its
                    // status and Error onto the 401 it was handling.
                    Logout();
                    RefreshTokenExpired?.Invoke(this, EventArgs.Empty);
                }
                return respons2;
            }
        }

        /// <summary>
        /// Sends a typed request in this order: refresh the location, set geo, auth, device, key
        /// and language headers, then send. On a 401 while signed in it refreshes the token and
        /// resends once. Any exception in that chain, refresh included, makes it return null.
        /// </summary>
        public async Task<RestResponse<FenvolixBaseResponse<TT>>> SendAsync<T, TT>(T request) where T : FenvolixBaseRequest<TT>
        {
            try
            {
                try
                {
                    // The location is refreshed before each request. A failure is reported to App
                    // Center, and the request still goes out.
                    await locationUtility.GetCurrectLocationAsync();
                }
                catch(Exception ex)
                {
                    Crashes.TrackError(ex);
                }
                // The coordinates are formatted with the invariant culture. Latitude 52.5 and
                // longitude 13.4 give "52.5, 13.4" under any device culture. If
                // the lookup above failed, whatever values Helper already holds are sent.
                request.Header("X-Geo-Location", Helper.currentLat.ToString(CultureInfo.InvariantCulture) + ", " + Helper.currentLon.ToString(CultureInfo.InvariantCulture));

                // Example: a request object reused after Logout still holds its old Bearer header.
                // With IsAuthenticated false that header is removed, and the call goes out
                // anonymously.
                if (IsAuthenticated)
                    request.Header("Authorization", "Bearer " + _accessToken);
                else if (request.Headers.ContainsKey("Authorization"))
                    request.Headers.Remove("Authorization");
                var test = JsonConvert.SerializeObject(request.RequestContent);
                // Each header below is set in its own try, so one failing value stops neither the
                // others nor the request.
                try
                {
                    request.Header("Ocp-Apim-Subscription-Key", _subscriptionKey);
                }
                catch (Exception ex)
                {

                }
                try
                {
                    request.Header("Device-Platform", _platform);
                }
                catch (Exception ex)
                {

                }
                try
                {
                    request.Header("Device-Model", _model);
                }
                catch (Exception ex)
                {

                }
                try
                {
                    request.Header("Device-Id", _id);
                }
                catch (Exception ex)
                {

                }
                try
                {
                    request.Header("Device-Carrier", _carrier);
                }
                catch (Exception ex)
                {

                }
                try
                {
                    request.Header("Device-AppVersion", _appVersion);
                }
                catch (Exception ex)
                {

                }
                try
                {
                    request.Header("Device-Ip", _ip);
                }
                catch (Exception ex)
                {

                }
                try
                {
                    request.Header("Device-Mac", _mac);
                }
                catch (Exception ex)
                {

                }
                try
                {
                    request.Header("x-api-key", "YOUR_X_API_KEY");
                }
                catch (Exception ex)
                {

                }
                try
                {
                    request.Header("Accept-Language", CultureInfo.CurrentCulture.TwoLetterISOLanguageName);
                }
                catch (Exception ex)
                {

                }

                var response = await request.ToResponseAsync();
                // A 401 triggers a token refresh only while IsAuthenticated holds, so an anonymous
                // call that gets 401 is returned as is. After a successful refresh the same
                // request object is sent once more with the Authorization header rebuilt from
                // the renewed _accessToken.
                if (response.StatusCode == HttpStatusCode.Unauthorized && IsAuthenticated)
                {
                    var tokenRefreshResponse = await RefreshAsync();
                    // A successful refresh has already run Login, so _accessToken now holds the
                    // new token used for the resend.
                    if (tokenRefreshResponse.IsSuccessStatusCode)
                    {
                        request.Header("Authorization", "Bearer " + _accessToken);
                        return await request.ToResponseAsync();
                    }
                    else
                    {
                        // On a refused refresh, the 401 response takes the refresh's status,
                        // reason and Error, so the caller sees why the session ended rather than a
                        // bare 401.
                        response.ReasonPhrase = tokenRefreshResponse.ReasonPhrase;
                        response.StatusCode = tokenRefreshResponse.StatusCode;
                        response.IsSuccessStatusCode = tokenRefreshResponse.IsSuccessStatusCode;
                        response.DeserializedResponse.Error = tokenRefreshResponse.DeserializedResponse.Error;
                    }
                }


                // Returned unchanged for every status other than a 401 on a signed-in session.
                return response;
            }
            catch (Exception ex)
            {
                var test2 = ex.Message;
                // Null covers any exception raised in the steps above, including one from the
                // refresh or from the resend.
                return null;
            }
        }

        /// <summary>
        /// Untyped twin of the generic SendAsync, with the same header and 401 handling. Only the
        /// location lookup and the per-header blocks are guarded here. Other exceptions, such as
        /// those from RefreshAsync or the resend, reach the caller instead of becoming null.
        /// </summary>
        public async Task<RestResponse<FenvolixBaseResponse>> SendAsync<T>(T request) where T : FenvolixBaseRequest
        {
            try
            {
                await locationUtility.GetCurrectLocationAsync();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }

            // The invariant culture matters here. Under a culture such as de-DE, 52.5 would print
            // as 52,5, and the value would read 52,5, 13,4, which no longer splits cleanly on the
            // comma.
            request.Header("X-Geo-Location", Helper.currentLat.ToString(CultureInfo.InvariantCulture) + ", " + Helper.currentLon.ToString(CultureInfo.InvariantCulture));

            // As in the generic overload, a leftover Authorization header is removed while the
            // service is signed out.
            if (IsAuthenticated)
                request.Header("Authorization", "Bearer " + _accessToken);
            else if (request.Headers.ContainsKey("Authorization"))
                request.Headers.Remove("Authorization");
            try
            {
                request.Header("Ocp-Apim-Subscription-Key", _subscriptionKey);
            }
            catch (Exception ex)
            {

            }
            try
            {
                request.Header("Device-Platform", _platform);
            }
            catch (Exception ex)
            {

            }
            try
            {
                request.Header("Device-Model", _model);
            }
            catch (Exception ex)
            {

            }
            try
            {
                request.Header("Device-Id", _id);
            }
            catch (Exception ex)
            {

            }
            try
            {
                request.Header("Device-Carrier", _carrier);
            }
            catch (Exception ex)
            {

            }
            try
            {
                request.Header("Device-AppVersion", _appVersion);
            }
            catch (Exception ex)
            {

            }
            try
            {
                request.Header("Device-Ip", _ip);
            }
            catch (Exception ex)
            {

            }
            try
            {
                request.Header("Device-Mac", _mac);
            }
            catch (Exception ex)
            {

            }
            try
            {
                request.Header("x-api-key", "YOUR_X_API_KEY");
            }
            catch (Exception ex)
            {

            }
            try
            {
                request.Header("Accept-Language", CultureInfo.CurrentCulture.TwoLetterISOLanguageName);
            }
            catch (Exception ex)
            {

            }
            JsonConvert.SerializeObject(request.RequestContent);

            var response = await request.ToResponseAsync();
            // Only a 401 on a signed-in session triggers a refresh, and the retry happens at most
            // once.
            if (response.StatusCode == HttpStatusCode.Unauthorized && IsAuthenticated)
            {
                var tokenRefreshResponse = await RefreshAsync();
                if (tokenRefreshResponse.IsSuccessStatusCode)
                {
                    request.Header("Authorization", "Bearer " + _accessToken);
                    // Second attempt with the renewed bearer token. Its result is returned
                    // whatever its status.
                    return await request.ToResponseAsync();
                }
                else
                {
                    // The refresh's failure details replace those of the 401, as in the generic
                    // overload.
                    response.ReasonPhrase = tokenRefreshResponse.ReasonPhrase;
                    response.StatusCode = tokenRefreshResponse.StatusCode;
                    response.IsSuccessStatusCode = tokenRefreshResponse.IsSuccessStatusCode;
                    response.DeserializedResponse.Error = tokenRefreshResponse.DeserializedResponse.Error;
                }
            }

            return response;
        }

        #endregion

        /// <summary>
        /// CallerMemberName fills in the calling member's name when no argument is passed.
        /// CurrentState passes the name explicitly.
        /// </summary>
        protected virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }


}
