/*
 * Declares an authenticated client service. It exposes the current state, an authentication flag
 * and the access token, and it logs in either from an existing state and tokens or from an OAuth
 * request. It can log out, refresh tokens or state and profile, and raise a RefreshTokenExpired
 * event. SendAsync sends a typed request and returns a wrapped response, whose payload type TT is
 * fixed by the request's base type.
 */
using System;
using System.Threading.Tasks;
using CaldeTo.Core.Client.Http;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Requests;
using CaldeTo.Core.Client.Responses;

namespace CaldeTo.Core.Client.Services
{
    public interface IFenvolixService
    {
        event EventHandler RefreshTokenExpired;
        StateVariable CurrentState {get;}
        bool IsAuthenticated { get; }
        string AccessToken { get; }
        void Login(StateVariable state, string token, string refreshToken);
        Task<RestResponse<OAuthData>> LoginAsync( OAuthRequest request );
        void Logout();
        Task RefreshStateAndProfile();
        Task<RestResponse<OAuthData>> RefreshAsync();
        Task<RestResponse<FenvolixBaseResponse<TT>>> SendAsync<T, TT>( T request ) where T : FenvolixBaseRequest<TT>;
        Task<RestResponse<FenvolixBaseResponse>> SendAsync<T>( T request ) where T : FenvolixBaseRequest;
    }
}
