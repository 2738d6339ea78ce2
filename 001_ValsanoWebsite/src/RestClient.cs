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
			var response = await _client.GetAsync(url);
			response.EnsureSuccessStatusCode();
			return await response.Content.ReadAsStringAsync();
		}
	}
}
