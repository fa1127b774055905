/*
 * Common response envelope holding an error and a message, with the generic form adding a typed
 * Data payload.
 */
namespace CaldeTo.Core.Client.Responses
{
    public class FenvolixBaseResponse
    {
        public string Error { get; set; }

        public string Message { get; set; }
    }

    public class FenvolixBaseResponse<T>: FenvolixBaseResponse
    {
        public T Data { get; set; }
    }


}
