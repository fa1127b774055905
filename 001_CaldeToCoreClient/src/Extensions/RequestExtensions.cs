using System.Collections.Generic;
using System.Net.Http;
using CaldeTo.Core.Client.Http;

namespace CaldeTo.Core.Client.Extensions
{
    /// <summary>
    /// The fluent calls the requests are built with. Each returns the request itself, as its own
    /// type, so subclasses can chain them.
    /// </summary>
    public static class RequestExtensions
    {
        public static T Url<T>(this T request, string url) where T : RestRequestObject
        {
            request.Url = url;
            return request;
        }

        public static T Get<T>(this T request) where T : RestRequestObject
        {
            request.Method = HttpMethod.Get;
            return request;
        }

        public static T Post<T>(this T request) where T : RestRequestObject
        {
            request.Method = HttpMethod.Post;
            return request;
        }

        public static T Put<T>(this T request) where T : RestRequestObject
        {
            request.Method = HttpMethod.Put;
            return request;
        }

        public static T Delete<T>(this T request) where T : RestRequestObject
        {
            request.Method = HttpMethod.Delete;
            return request;
        }

        /// <summary>
        /// Fills the {name} placeholder of the path; the value is escaped when the address is built.
        /// </summary>
        public static T Segment<T>(this T request, string name, string value) where T : RestRequestObject
        {
            request.UrlSegments[name] = value;
            return request;
        }

        /// <summary>
        /// Adds a query-string value; it never fills a {name} placeholder.
        /// </summary>
        public static T Query<T>(this T request, string name, object value) where T : RestRequestObject
        {
            request.QueryParameters.Add(new KeyValuePair<string, string>(name, RestRequestObject.Format(value)));
            return request;
        }

        /// <summary>
        /// A form field on POST and PUT, a query value on bodiless verbs.
        /// </summary>
        public static T Parameter<T>(this T request, string name, string value) where T : RestRequestObject
        {
            request.Parameters.Add(new KeyValuePair<string, string>(name, value));
            return request;
        }

        /// <summary>
        /// The JSON body.
        /// </summary>
        public static T Content<T>(this T request, object content) where T : RestRequestObject
        {
            request.RequestContent = content;
            return request;
        }

        /// <summary>
        /// Sets a header, replacing any earlier value under the same name.
        /// </summary>
        public static T Header<T>(this T request, string name, string value) where T : RestRequestObject
        {
            request.Headers[name] = value;
            return request;
        }
    }
}
