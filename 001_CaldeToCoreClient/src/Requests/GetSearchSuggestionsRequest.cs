/*
 * Covers two search helpers that both POST a MenuSearch. The suggestions request puts the store id
 * in the V3 path, sends the term together with the search, and expects paged string suggestions.
 * The info request sends only the search and expects one SearchInfo describing search settings.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Responses;
using System.Collections.Generic;

namespace CaldeTo.Core.Client.Requests
{
    public class GetSearchSuggestionsRequest : FenvolixBaseRequest<FenvolixPageData<string>>
    {
        public GetSearchSuggestionsRequest(string searchTerm,string id,MenuSearch search) : base("businesses/V3/{id}/suggestions")
        {
            // The body is an anonymous object that carries searchTerm and search as its two
            // members.
            this.Post().Segment("id",id).Content(new { searchTerm, search });
        }
    }


    /// <summary>
    /// Result type of GetSearchSuggestionsInfoRequest, filled from that response.
    /// </summary>
    public class SearchInfo
    {
        public string SuggesterName { get; set; }
        public string ServiceName { get; set; }
        public string IndexName { get; set; }
        public string ApiKey { get; set; }
        public string Filter { get; set; }
        public IEnumerable<string> SearchFields { get; set; }
    }

    public class GetSearchSuggestionsInfoRequest : FenvolixBaseRequest<SearchInfo>
    {
        public GetSearchSuggestionsInfoRequest(MenuSearch search) : base("businesses/V3/suggestioninfo")
        {
            this.Post().Content(search);
        }
    }
}
