using System;
using System.Threading.Tasks;
using Valsano.Common;

namespace Valsano.Website
{
	/// <summary>
	/// Fetches a page of the website and hands it to the parser for the type asked for.
	/// </summary>
	public class ValsanoWebsite : IValsanoWebsite
	{
		private const string GlobalUrl = "https://www.valsano.com";

		private readonly IRestClient _restClient;
		private readonly IValsanoParserFactory _parserFactory;

		public ValsanoWebsite(IRestClient restClient, IValsanoParserFactory parserFactory)
		{
			_restClient = restClient;
			_parserFactory = parserFactory;
		}

		public Task<ValsanoApiResponse<ValsanoEvent>> GetValsanoResultsByRunNumber(string name, int runNumber, string url)
		{
			return Get<ValsanoEvent>($"{url}/{name}/results/{runNumber}/");
		}

		public Task<ValsanoApiResponse<ValsanoEventHistory>> GetValsanoEventHistory(string name, string url)
		{
			return Get<ValsanoEventHistory>($"{url}/{name}/results/eventhistory/");
		}

		public Task<ValsanoApiResponse<ValsanoVolunteering>> GetValsanoVolunteerPositions(string name, string url)
		{
			return Get<ValsanoVolunteering>($"{url}/{name}/futureroster/");
		}

		public Task<ValsanoApiResponse<NotValsanoEvent>> GetNotValsanoResults(string name, string url)
		{
			return Get<NotValsanoEvent>($"{url}/{name}/notvalsano/");
		}

		public Task<ValsanoApiResponse<ValsanoClubResults>> GetClubWeeklyResults(string clubId, string date)
		{
			return Get<ValsanoClubResults>($"{GlobalUrl}/results/consolidatedclub/?clubNum={Uri.EscapeDataString(clubId)}&eventdate={date}");
		}

		public Task<ValsanoApiResponse<ValsanoStatistics>> GetStatistics(int countryCode)
		{
			// Country 0 asks for the figures of every country together.
			return Get<ValsanoStatistics>($"{GlobalUrl}/statistics/?country={countryCode}");
		}

		private async Task<ValsanoApiResponse<T>> Get<T>(string url)
		{
			var response = new ValsanoApiResponse<T>();

			try
			{
				var page = await _restClient.Get(url);
				response.Data = _parserFactory.GetParser<T>().Parse(page);
				response.Success = true;
			}
			catch (Exception)
			{
				// A page that cannot be fetched or read leaves the default error message.
			}

			return response;
		}
	}
}
