/*
 * Counts how often each search query was added and lists the queries with the most-used first.
 */
using System.Collections.Generic;
using System.Linq;

namespace CaldeTo.Core.Client.Models
{
    public class CachedSearch
    {
        public Dictionary<string, int> SearchesDictionary;

        public CachedSearch()
        {
            SearchesDictionary = new Dictionary<string, int>();
        }

        /// <summary>
        /// Keeps the given dictionary itself, so later Add and Remove calls also change the
        /// caller's dictionary.
        /// </summary>
        public CachedSearch(Dictionary<string, int> searches)
        {
            SearchesDictionary = searches;
        }

        public void Add(string query)
        {
            if (SearchesDictionary.ContainsKey(query))
            {
                SearchesDictionary[query]++;
            }
            else
            {
                SearchesDictionary.Add(query, 1);
            }
        }

        public void Remove(string query)
        {
            if (SearchesDictionary.ContainsKey(query))
            {
                SearchesDictionary.Remove(query);
            }
        }

        /// <summary>
        /// Rebuilt on every read; after Add("tea") twice and Add("cake") once, it returns tea, then
        /// cake.
        /// </summary>
        public List<string> Searches => SearchesDictionary.OrderByDescending(s => s.Value).Select(s => s.Key).ToList();
    }
}
