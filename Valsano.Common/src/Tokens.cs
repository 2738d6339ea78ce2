/*
 * Access, refresh and ID token strings with the access token's expiry; UserAccount reads these for
 * authenticated accounts.
 */
using System;

namespace Valsano.Common
{
    public class Tokens
    {
        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }
        public string IdToken { get; set; }
        public DateTime AccessTokenExpiry { get; set; }
    }
}
