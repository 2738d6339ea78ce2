using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace Valsano.Website
{
	/// <summary>
	/// Sends each request through one shared HttpClient; a failed status throws.
	/// </summary>
	public class RestClient : IRestClient
	{
		private static readonly HttpClient _client = new HttpClient(new HttpClientHandler
		{
			AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate
		});

		public async Task<string> Get(string url)
		{
			// With the VALSANO_SERVER setting, https://HOST/PATH?QUERY goes to $VALSANO_SERVER/HOST/PATH?QUERY.
			var server = Environment.GetEnvironmentVariable("VALSANO_SERVER");
			var response = await _client.GetAsync(string.IsNullOrEmpty(server) ? url : $"{server.TrimEnd('/')}/{url.Substring(url.IndexOf("://") + 3)}");
			response.EnsureSuccessStatusCode();
			return await response.Content.ReadAsStringAsync();
		}
	}
}
