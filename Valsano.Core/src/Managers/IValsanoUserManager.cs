/*
 * Contract for local users identified by barcode, an authenticated account and an active user,
 * plus sign-in, sign-out, token refresh and name helpers.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Valsano.Common;

namespace Valsano.Core.Managers;

public interface IValsanoUserManager
{
	List<User> Users { get; }
	UserAccount AuthenticatedUser { get; }
	User ActiveUser { get; }

	void AddUser(string name, string barcode, bool activate);
	void RemoveUser(string barcode);
	void UpdateUserNameIfChanged(string currentName, string potentialNewName, string barcode);
	bool UserExists(string barcode);
	/// <summary>
	/// The request is passed as a delegate that yields a Task of an API response; username is
	/// optional and defaults to null.
	/// </summary>
	Task<ValsanoApiResponse<string>> CreateOrUpdateAuthenticatedUser(Func<Task<ValsanoApiResponse<string>>> request, string username = null);
	bool UserIsAuthorised();
	bool UserIsAuthorisedAndHasUsername();
	bool ToggleIncludedInFeed(string barcode, bool include);
	bool UserIsSignedIn();

	Task RefreshTokens();
	Task SignUserIn(string accessToken, string refreshToken, string idToken, DateTime expiry);
	Task SignUserOut();
	string GetName();
	string GetInitials();
}
