using System.Threading.Tasks;
using Valsano.Common;

namespace Valsano.Website
{
	/// <summary>
	/// Reads the events' public website. Every method returns a response rather than throwing.
	/// </summary>
	public interface IValsanoWebsite
	{
		Task<ValsanoApiResponse<ValsanoEvent>> GetValsanoResultsByRunNumber(string name, int runNumber, string url);
		Task<ValsanoApiResponse<ValsanoEventHistory>> GetValsanoEventHistory(string name, string url);
		Task<ValsanoApiResponse<ValsanoVolunteering>> GetValsanoVolunteerPositions(string name, string url);
		Task<ValsanoApiResponse<NotValsanoEvent>> GetNotValsanoResults(string name, string url);
		Task<ValsanoApiResponse<ValsanoClubResults>> GetClubWeeklyResults(string clubId, string date);
		Task<ValsanoApiResponse<ValsanoStatistics>> GetStatistics(int countryCode);
	}
}
