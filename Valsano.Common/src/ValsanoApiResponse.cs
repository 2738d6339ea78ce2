/*
 * Wraps an API result with its data, success flag, error text, cache and not-modified flags,
 * paging and HTTP status.
 */
using System.Net;

namespace Valsano.Common
{
    public class ValsanoApiResponse<T>
    {
        public bool Success { get; set; }

        /// <summary>
        /// Starts with a generic failure message, so it has text unless replaced.
        /// </summary>
        public string Error { get; set; } = "Data sync failed"; 

        public bool NotModified { get; set; }

        public bool CacheAvailable { get; set; }

        /// <summary>
        /// Data can be shown when the call succeeded or a cached copy exists.
        /// </summary>
        public bool DataAvailable => this.Success || this.CacheAvailable;

        public T Data { get; set; }

        public Paging Paging { get; set; }

        public HttpStatusCode StatusCode { get; set; }
    }
}
