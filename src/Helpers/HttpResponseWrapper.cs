/*
 * Pairs a parsed reply body with the raw HttpResponseMessage, so callers can check the status and
 * read the text of a failed reply.
 */
namespace CustomerCalculator.Client.Helpers
{
    public class HttpResponseWrapper<T>
    {
        public HttpResponseWrapper(T response, HttpResponseMessage httpResponseMessage)
        {
            Response = response;
            HttpResponseMessage = httpResponseMessage;
        }

        public T Response { get; }
        /// <summary>
        /// True for any 2xx status.
        /// </summary>
        public bool Success => HttpResponseMessage.IsSuccessStatusCode;
        public HttpResponseMessage HttpResponseMessage { get; }

        public async Task<string> GetBody()
        {
            // Reads the body as text whatever the status; Response is not consulted.
            return await HttpResponseMessage.Content.ReadAsStringAsync();
        }
    }
}
