using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace Valsano.Core.Api
{
    /// <summary>
    /// The HTTP seam for ValsanoApi; headers must be non-null, since each one is copied onto the
    /// request.
    /// </summary>
    public interface IRestClient
    {
        Task<HttpResponseMessage> Get(string url, Dictionary<string, string> headers);
        Task<HttpResponseMessage> Post(string url, HttpContent content, Dictionary<string, string> headers);
        Task<HttpResponseMessage> Put(string url, HttpContent content, Dictionary<string, string> headers);
        Task<HttpResponseMessage> Delete(string url, Dictionary<string, string> headers);
    }
}
