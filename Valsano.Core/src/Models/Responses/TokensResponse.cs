/*
 * Holds the access, refresh and id tokens together with an expiry time.
 */
using System;

namespace Valsano.Core.Models.Responses
{
    public class TokensResponse
    {
        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }
        public string IdToken { get; set; }
        public DateTime Expiry { get; set; }
    }
}
