using CaldeTo.Core.Client.Http;
using CaldeTo.Core.Client.Responses;
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Enums;

namespace CaldeTo.Core.Client.Requests
{
    /// <summary>
    /// Base for requests whose response carries no typed data.
    /// </summary>
    public abstract class FenvolixBaseRequest : RestRequestObject<FenvolixBaseResponse>
    {
        /// <summary>
        /// path is appended directly to Constants.BaseUrl, so it must not repeat the base.
        /// </summary>
        protected FenvolixBaseRequest(string path)
        {
            this.Url(Constants.BaseUrl + path);
        }
    }

    /// <summary>
    /// Typed variant, where the payload is read as T inside FenvolixBaseResponse.
    /// </summary>
    public abstract class FenvolixBaseRequest<T> : RestRequestObject<FenvolixBaseResponse<T>>
    {
        protected FenvolixBaseRequest(string path)
        {
            this.Url(Constants.BaseUrl + path);
        }       
    }

    /// <summary>
    /// Has the same shape as the typed base, kept as a separate type for nutritional-facts
    /// endpoints.
    /// </summary>
    public abstract class NutritionalFactsRequest<T> : RestRequestObject<FenvolixBaseResponse<T>>
    {
        protected NutritionalFactsRequest(string path)
        {
            this.Url(Constants.BaseUrl + path);
        }
    }
    
    /// <summary>
    /// The response is T itself, without the FenvolixBaseResponse wrapper, and OAuthRequest relies
    /// on this to get OAuthData directly.
    /// </summary>
    public abstract class FenvolixCustomBaseResponse<T> : RestRequestObject<T>
    {
        protected FenvolixCustomBaseResponse(string path)
        {
            this.Url(Constants.BaseUrl + path);
        }   
    }
 
}
