/*
 * Sends GET, POST, PUT and DELETE requests through one HttpClient shared by every instance, which
 * asks for gzip or deflate bodies and unpacks them before callers read them. Each method builds a
 * request for the url after Redirect, copies every caller header onto it and returns the send task
 * without awaiting it.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace Valsano.Core.Api
{
    public class RestClient : IRestClient
    {
        /// <summary>
        /// Because the client is static, its default headers reach every request; per-call headers
        /// go on each message instead.
        /// </summary>
        private static readonly HttpClient _client;

        static RestClient()
        {
            _client = new HttpClient
            (
                new HttpClientHandler
                {
                    AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate
                }
            );

            // Set once in the static constructor, before any request can be sent.
            _client.DefaultRequestHeaders.Add("Accept-Encoding", "gzip, deflate");
        }

        /// <summary>
        /// With the VALSANO_SERVER setting, https://HOST/PATH?QUERY is sent to
        /// $VALSANO_SERVER/HOST/PATH?QUERY instead; unset, the url is used as given.
        /// </summary>
        internal static string Redirect(string url)
        {
            // The variable is read on every call, so a changed value applies to the next request.
            var server = System.Environment.GetEnvironmentVariable("VALSANO_SERVER");
            return string.IsNullOrEmpty(server) ? url : $"{server.TrimEnd('/')}/{url.Substring(url.IndexOf("://") + 3)}";
        }

        public Task<HttpResponseMessage> Get(string url, Dictionary<string, string> headers)
        {
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, Redirect(url));

            foreach (var header in headers)
            {
                // Headers.Add checks names and values and throws for content headers or a badly
                // formed value; in ValsanoApi that exception ends in the default response.
                request.Headers.Add(header.Key, header.Value);
            }

            // The methods are not async, so a header error throws here at once, while a failed
            // send only faults the returned task.
            return _client.SendAsync(request);
        }

        public Task<HttpResponseMessage> Post(string url, HttpContent content, Dictionary<string, string> headers)
        {
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, Redirect(url));

            // A null content sends the request with no body.
            if (content != null)
            {
                request.Content = content;
            }

            foreach (var header in headers)
            {
                request.Headers.Add(header.Key, header.Value);
            }

            return _client.SendAsync(request);
        }

        public Task<HttpResponseMessage> Put(string url, HttpContent content, Dictionary<string, string> headers)
        {
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Put, Redirect(url));

            if (content != null)
            {
                request.Content = content;
            }

            foreach (var header in headers)
            {
                request.Headers.Add(header.Key, header.Value);
            }

            return _client.SendAsync(request);
        }

        public Task<HttpResponseMessage> Delete(string url, Dictionary<string, string> headers)
        {
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Delete, Redirect(url));

            foreach (var header in headers)
            {
                request.Headers.Add(header.Key, header.Value);
            }

            return _client.SendAsync(request);
        }
    }
}
