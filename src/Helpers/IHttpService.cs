/*
 * Contract for JSON calls: a GET returning the parsed body, and POSTs returning the status plus an
 * optional typed body.
 */
namespace CustomerCalculator.Client.Helpers
{
    public interface IHttpService
    {
        Task<T> GetHttpGetResponseAsync<T>(string url);
        Task<HttpResponseWrapper<object>> Post<T>(string url, T data);
        Task<HttpResponseWrapper<TResponse>> Post<T, TResponse>(string url, T data);
    }
}
