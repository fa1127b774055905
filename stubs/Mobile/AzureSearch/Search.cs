// Stand-in for Microsoft.Azure.Search: the app only imports its namespaces and calls nothing in
// them, so they exist here with no public type.
namespace Microsoft.Azure.Search
{
    internal static class SearchNamespace
    {
    }
}

namespace Microsoft.Azure.Search.Models
{
    internal static class SearchModelsNamespace
    {
    }
}
