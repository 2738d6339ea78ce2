/*
 * Manages two kinds of identity. The first is a local list of barcode profiles saved to storage
 * after each change. The second is a single account stored as JSON in shared preferences. The
 * constructor loads both synchronously. The account is either a guest, whose id is the first
 * audience of a JWT access token, or authenticated, whose fields come from id-token claims.
 * Signing out turns it back into a guest if a guest access token still parses, and otherwise
 * clears it. When adding or toggling profiles, feed inclusion is capped at 15. Account writes go
 * through SaveAuthenticatedUser, which retries once.
 */
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Valsano.Common;
using Valsano.Data;
using Valsano.Core.Api;

namespace Valsano.Core.Managers
{
    public class ValsanoUserManager : IValsanoUserManager
    {
        private const int MaxFeedUsers = 15;
        private readonly IStorage _storage;
        private readonly ISharedPrefs _sharedPrefs;
        private readonly ICIApi _ciApi;

        public List<User> Users { get; private set; }
        public UserAccount AuthenticatedUser { get; private set; }
        /// <summary>
        /// Gives the first profile marked active, or null if no profile is active.
        /// </summary>
        public User ActiveUser => Users.FirstOrDefault(x => x.IsActive);

        public ValsanoUserManager(IStorage storage, ISharedPrefs sharedPrefs, ICIApi ciApi)
        {
            _storage = storage;
            _sharedPrefs = sharedPrefs;
            _ciApi = ciApi;
            Users = LoadProfilesFromStorage().UserProfiles;
            AuthenticatedUser = LoadUserAccount();

        }

        public void AddUser(string name, string barcode, bool activate)
        {
            var user = Users.FirstOrDefault(x => x.Barcode == barcode);
            // A new profile is made when not activating, or when no profile has this barcode. When
            // activating, an existing profile with this barcode is reused.
            if (!activate || user == null)
            {
                user = new User { Name = name, Barcode = barcode };
                Users.Add(user);
                // The list is replaced by a new sorted copy, so references to the old list held
                // elsewhere do not see later changes.
                Users = Users.OrderBy(x => x.Name).ToList();
            }

            if (activate)
            {
                // Every profile with this barcode becomes active and every other profile becomes
                // inactive.
                foreach (var u in Users)
                {
                    u.IsActive = u.Barcode == barcode;
                }
            }
            else
            {
                // The profile is included only while fewer than 15 are already included. With 14
                // included it joins and makes 15; with 15 it stays out.
                user.IsIncludedInFeed = Users.Count(x => x.IsIncludedInFeed) < MaxFeedUsers;
            }
            SaveProfilesToStorage();
        }

        public void RemoveUser(string barcode)
        {
            // First throws if no profile has this barcode, and nothing is saved. The same holds
            // for the rename and feed toggle below.
            Users.Remove(Users.First(x => x.Barcode == barcode));
            SaveProfilesToStorage();
        }

        public void UpdateUserNameIfChanged(string currentName, string potentialNewName, string barcode)
        {
            if (currentName != potentialNewName)
            {
                Users.First(x => x.Barcode == barcode).Name = potentialNewName;
                SaveProfilesToStorage();
            }
        }

        /// <summary>
        /// Runs the given request and, on success, reads its data as a JWT. The first audience
        /// becomes the account id and ValidTo becomes the expiry. The result replaces any existing
        /// account as a guest. If the token cannot be parsed, the returned response is marked
        /// failed and the account is left as it was.
        /// </summary>
        public async Task<ValsanoApiResponse<string>> CreateOrUpdateAuthenticatedUser(Func<Task<ValsanoApiResponse<string>>> request, string username = null)
        {
            var response = await request.Invoke();
            if (response.Success)
            {
                try
                {
                    var jwtToken = new JwtSecurityToken(response.Data);
                    var account = new UserAccount
                    {
                        Id = jwtToken.Audiences.First(),
                        Username = username,
                        AccessToken = response.Data,
                        AccessTokenExpiry = jwtToken.ValidTo,
                        AccountType = AccountType.Guest
                    };
                    AuthenticatedUser = account;
                    await SaveAuthenticatedUser();
                }
                catch
                {
                    response.Success = false;
                    response.Error = "An error occurred";
                }
            }

            return response;
        }

        public bool ToggleIncludedInFeed(string barcode, bool include)
        {
            // The cap applies only when including. Including a profile that is already in the feed
            // while 15 are included also returns false. Excluding always succeeds.
            if (include && Users.Count(x => x.IsIncludedInFeed) >= MaxFeedUsers)
            {
                return false;
            }

            Users.First(x => x.Barcode == barcode).IsIncludedInFeed = include;
            SaveProfilesToStorage();
            return true;
        }

        public bool UserExists(string barcode)
        {
            return Users.Any(x => x.Barcode == barcode);
        }

        public bool UserIsAuthorised()
        {
            return AuthenticatedUser != null;
        }

        public bool UserIsAuthorisedAndHasUsername()
        {
            return UserIsAuthorised() && !string.IsNullOrWhiteSpace(AuthenticatedUser.Username);
        }

        public bool UserIsSignedIn()
        {
            // A guest account counts as authorised but not as signed in.
            return UserIsAuthorised() && AuthenticatedUser.AccountType == AccountType.Authenticated;
        }

        public async Task RefreshTokens()
        {
            try
            {
                // With no account or no tokens this throws. The catch below swallows it, so the
                // method does nothing.
                var result = await _ciApi.RefreshTokens(AuthenticatedUser.Tokens.RefreshToken);
                if (result.Success)
                {
                    await SignUserIn(result.Data.AccessToken, result.Data.RefreshToken, result.Data.IdToken, result.Data.Expiry);
                    return;
                }

                // If we can't refresh the tokens then the user has signed out somewhere else, clear info
                if (!result.Success && result.StatusCode == HttpStatusCode.Unauthorized)
                {
                    // Any other failure status leaves the account and its tokens unchanged.
                    await SignUserOut();
                    return;
                }
            }
            catch { }
        }

        public async Task SignUserIn(string accessToken, string refreshToken, string idToken, DateTime expiry)
        {
            // Fields are overwritten in place. A missing claim makes First throw, and the catch
            // swallows it, leaving fields that were already set changed in memory but not saved.
            AuthenticatedUser ??= new UserAccount();

            try
            {
                var idTokenParsed = new JwtSecurityToken(idToken);
                AuthenticatedUser.AccountType = AccountType.Authenticated;
                AuthenticatedUser.Id = idTokenParsed.Subject;
                AuthenticatedUser.Email = idTokenParsed.Claims.First(x => x.Type == "email").Value;
                AuthenticatedUser.Username = idTokenParsed.Claims.First(x => x.Type == "username").Value;
                AuthenticatedUser.FirstName = idTokenParsed.Claims.First(x => x.Type == "firstName").Value;
                AuthenticatedUser.LastName = idTokenParsed.Claims.First(x => x.Type == "lastName").Value;
                AuthenticatedUser.Tokens = new Tokens
                {
                    AccessToken = accessToken,
                    RefreshToken = refreshToken,
                    IdToken = idToken,
                    AccessTokenExpiry = expiry
                };
                await SaveAuthenticatedUser();
            }
            catch { }
        }

        public async Task SignUserOut()
        {
            if (AuthenticatedUser != null)
            {
                if (AuthenticatedUser.Tokens != null)
                {
                    // A server sign-out is requested only when tokens exist, and it needs the id
                    // before it is cleared below.
                    _ciApi.SignOut(AuthenticatedUser.Id, AuthenticatedUser.Tokens.RefreshToken);
                }
                AuthenticatedUser.Id = string.Empty;
                AuthenticatedUser.Tokens = null;
                AuthenticatedUser.AccountType = AccountType.Guest;
                AuthenticatedUser.Email = string.Empty;
                AuthenticatedUser.Username = string.Empty;
                AuthenticatedUser.FirstName = string.Empty;
                AuthenticatedUser.LastName = string.Empty;
                // If a guest access token remains, the account falls back to a guest whose id is
                // that token's first audience. If there is no such token, or it does not parse,
                // the account becomes null.
                if (!string.IsNullOrWhiteSpace(AuthenticatedUser.AccessToken))
                {
                    try
                    {
                        var accessToken = new JwtSecurityToken(AuthenticatedUser.AccessToken);
                        AuthenticatedUser.Id = accessToken.Audiences.First();
                    }
                    catch
                    {
                        AuthenticatedUser = null;
                    }
                }
                else
                {
                    AuthenticatedUser = null;
                }
                // The account is saved in every branch. A null account is written as JSON null,
                // which LoadUserAccount reads back as null.
                await SaveAuthenticatedUser();
            }
        }

        public string GetName()
        {
            if (UserIsSignedIn())
            {
                // A signed-in account shows "FirstName LastName" and takes priority over the
                // active local profile.
                return $"{AuthenticatedUser.FirstName} {AuthenticatedUser.LastName}";
            }

            if (ActiveUser != null)
            {
                return ActiveUser.Name;
            }

            return null;
        }

        public string GetInitials()
        {
            try
            {
                if (UserIsSignedIn())
                {
                    // An empty first or last name makes the index throw, and the catch then
                    // returns "?".
                    return $"{AuthenticatedUser.FirstName[0]}{AuthenticatedUser.LastName[0]}";
                }
                if (ActiveUser != null)
                {
                    var names = ActiveUser.Name.Split(' ');
                    // Takes the first letter of the first and last words, so "alpha beta gamma"
                    // gives "ag" and the single word "alpha" gives "aa".
                    return $"{names[0][0]}{names[^1][0]}";
                }
            }
            catch { }
            return "?";
        }

        private Users LoadProfilesFromStorage()
        {
            try
            {
                return _storage.Load<Users>(Filename.Profiles);
            }
            catch
            {
                return new Users();
            }
        }

        private void SaveProfilesToStorage()
        {
            try
            {
                // Wraps the current list in a Users object, so the stored data always matches the
                // in-memory list.
                _storage.Save(new Users { UserProfiles = Users }, Filename.Profiles);
            }
            catch { }
        }

        private UserAccount LoadUserAccount()
        {
            try
            {
                // Result waits synchronously for the stored value. A missing or unreadable value
                // leaves the account null.
                return JsonConvert.DeserializeObject<UserAccount>(_sharedPrefs.GetUserAccount().Result);
            }
            catch { }
            return null;
        }

        private async Task SaveAuthenticatedUser()
        {
            try
            {
                // StringEnumConverter writes enum values such as AccountType by name, not as
                // numbers.
                await _sharedPrefs.SetUserAccount(JsonConvert.SerializeObject(AuthenticatedUser, new StringEnumConverter()));
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);

                try
                {
                    // After the first failure is tracked, the stored value is removed and the
                    // write is tried once more. A second failure is only tracked.
                    _sharedPrefs.RemoveUserAccount();
                    await _sharedPrefs.SetUserAccount(JsonConvert.SerializeObject(AuthenticatedUser, new StringEnumConverter()));
                }
                catch (Exception retryEx)
                {
                    Crashes.TrackError(retryEx);
                }
            }
        }
    }
}
