/*
 * One page of results, with HasNext telling whether another page follows.
 */
using System.Collections.Generic;

namespace CaldeTo.Core.Client.Responses
{
    public class FenvolixPageData<T>
    {
        public bool HasNext { get; set; }
        public List<T> Results { get; set; }
    }
}
