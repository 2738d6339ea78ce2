using System.Threading.Tasks;

namespace Valsano.Website
{
	/// <summary>
	/// Fetches a page of the website as text.
	/// </summary>
	public interface IRestClient
	{
		Task<string> Get(string url);
	}
}
