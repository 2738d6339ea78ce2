/*
 * Signed-in or guest account details. Authenticated accounts keep their access token and its
 * expiry inside Tokens; every other account type uses the top-level AccessToken and
 * AccessTokenExpiry. Both methods choose their source by AccountType, so a switch of type changes
 * which fields they read.
 */
using System;

namespace Valsano.Common
{
    public class UserAccount
    {
        public string Id { get; set; }
        public string Email { get; set; }
        public string Username { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public AccountType AccountType { get; set; }
        public string AccessToken { get; set; }
        public DateTime AccessTokenExpiry { get; set; }
        public Tokens Tokens { get; set; }

        public bool IsAccessTokenExpired()
        {
            // For an authenticated account with null Tokens, this path throws a
            // NullReferenceException.
            if (AccountType == AccountType.Authenticated)
            {
                // Strictly greater than: an expiry equal to the current local time still counts as
                // valid.
                return DateTime.Now > Tokens.AccessTokenExpiry;
            }

            return DateTime.Now > AccessTokenExpiry;
        }

        public string GetAccessToken()
        {
            if (AccountType == AccountType.Authenticated)
            {
                return Tokens.AccessToken;
            }

            return AccessToken;
        }
    }
}
