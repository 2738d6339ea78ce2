/*
 * Declares the account calls, each answering with a ValsanoApiResponse; sign-in and refresh carry
 * a TokensResponse, the rest an untyped object.
 */
using Valsano.Common;
using Valsano.Core.Models.Requests;
using Valsano.Core.Models.Responses;
using System.Threading.Tasks;

namespace Valsano.Core.Api;

/// <summary>
/// The accounts service: sign-in, tokens and the account itself.
/// </summary>
public interface ICIApi
{
	Task<ValsanoApiResponse<TokensResponse>> SignIn(string email, string password);
	Task<ValsanoApiResponse<object>> SignOut(string userId, string refreshToken);
	/// <summary>
	/// Update and delete take the user id with an access token, while sign-out takes a refresh
	/// token instead.
	/// </summary>
	Task<ValsanoApiResponse<object>> UpdateAccount(string userId, UpdateUserRequest request, string accessToken);
	Task<ValsanoApiResponse<object>> DeleteAccount(string userId, string accessToken);
	Task<ValsanoApiResponse<TokensResponse>> RefreshTokens(string refreshToken);
}
