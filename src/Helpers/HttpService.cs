/*
 * Sends JSON requests through the injected HttpClient. The GET call returns the parsed body
 * directly. The two Post overloads return an HttpResponseWrapper and leave it to the caller to
 * decide what a failed status means.
 */
using System.Net.Http.Json;

namespace CustomerCalculator.Client.Helpers
{
    public class HttpService : IHttpService
    {
        private readonly HttpClient httpClient;

        public HttpService(HttpClient httpClient)
        {
            this.httpClient = httpClient;
        }

        public async Task<T> GetHttpGetResponseAsync<T>(string url)
        {
            // GetFromJsonAsync throws HttpRequestException on a non-success status instead of
            // returning a value.
            return await httpClient.GetFromJsonAsync<T>(url);
        }

        public async Task<HttpResponseWrapper<object>> Post<T>(string url, T data)
        {
            var response = await httpClient.PostAsJsonAsync(url, data);
            // The reply body is not read here; Response is always null.
            return new HttpResponseWrapper<object>(null, response);
        }

        public async Task<HttpResponseWrapper<TResponse>> Post<T, TResponse>(string url, T data)
        {
            var response = await httpClient.PostAsJsonAsync(url, data);
            // Only a success body is deserialized. On failure, Response is default, so a non-JSON
            // error body does not throw.
            var result = response.IsSuccessStatusCode ? await response.Content.ReadFromJsonAsync<TResponse>() : default;
            return new HttpResponseWrapper<TResponse>(result, response);
        }
    }
}
