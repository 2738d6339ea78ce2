/*
 * Wraps the account service's HTTP endpoints for signing in, signing out, refreshing tokens, and
 * updating or deleting an account. Each public method builds a URL under the shared base address
 * and passes it, with a dictionary, to the injected rest client. It then reads the reply body as a
 * string, turns it into a ValsanoApiResponse through Deserialise, and copies the HTTP status code
 * onto it. Any exception along that path, including a null deserialisation result, is caught and
 * replaced by a newly constructed response, so callers receive a response object rather than an
 * exception. The class keeps no state beyond the rest client.
 */
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Valsano.Common;
using Valsano.Core.Api;
using Valsano.Core.Models.Requests;
using Valsano.Core.Models.Responses;
using System.Net;
using System.Text;

namespace Valsano.Core.Api
{
    public class CIApi : ICIApi
    {
        #region Constants

        private const string ApiBaseUrl = "https://api.accounts-service.example/api";

        #endregion

        #region Fields

        /// <summary>
        /// Supplied once by the constructor and used for every request; nothing in this class
        /// replaces it.
        /// </summary>
        private readonly IRestClient _restClient;

        #endregion

        #region Constructor

        public CIApi(IRestClient restClient)
        {
            _restClient = restClient;
        }

        #endregion

        #region Public methods

        public async Task<ValsanoApiResponse<TokensResponse>> SignIn(string email, string password)
        {
            try
            {
                var url = $"{ApiBaseUrl}/account/tokens/new";
                // The credentials go in the dictionary passed as Get's second argument, the same
                // slot the other GET calls use for headers; how the rest client sends them is up
                // to it.
                var parameters = new Dictionary<string, string>
                {
                    { "email", email },
                    { "password", password },
                };
                var responseMessage = await _restClient.Get(url, parameters);
                var content = await responseMessage.Content.ReadAsStringAsync();
                var response = Deserialise<TokensResponse>(content);
                // The status comes from the HTTP message, not the JSON body, so it overwrites any
                // StatusCode the body carried; a non-success reply that still parsed can be told
                // apart by this value.
                response.StatusCode = responseMessage.StatusCode;
                return response;
            }
            catch (Exception ex)
            {
                // The error is reported to App Center, then control falls through to a new
                // response on which StatusCode is never set here.
                Crashes.TrackError(ex);
            }

            return new ValsanoApiResponse<TokensResponse>();
        }

        public async Task<ValsanoApiResponse<object>> SignOut(string userId, string refreshToken)
        {
            try
            {
                var url = $"{ApiBaseUrl}/account/{userId}/signout";
                var headers = new Dictionary<string, string>
                {
                    { "Authorization", refreshToken },
                };
                var responseMessage = await _restClient.Get(url, headers);
                var content = await responseMessage.Content.ReadAsStringAsync();
                var response = Deserialise<object>(content);
                response.StatusCode = responseMessage.StatusCode;
                return response;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }

            return new ValsanoApiResponse<object>();
        }

        public async Task<ValsanoApiResponse<object>> UpdateAccount(string userId, UpdateUserRequest request, string accessToken)
        {
            try
            {
                var url = $"{ApiBaseUrl}/account/{userId}";
                // The body is the JSON form of the whole UpdateUserRequest, sent as UTF-8 with an
                // application/json content type.
                var content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");
                var headers = new Dictionary<string, string>
                {
                    { "Authorization", accessToken },
                };
                // Unlike the GET calls, the header dictionary is the third argument, after the
                // body.
                var responseMessage = await _restClient.Put(url, content, headers);
                var responseContent = await responseMessage.Content.ReadAsStringAsync();
                var response = Deserialise<object>(responseContent);
                response.StatusCode = responseMessage.StatusCode;
                return response;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }

            return new ValsanoApiResponse<object>();
        }

        public async Task<ValsanoApiResponse<object>> DeleteAccount(string userId, string accessToken)
        {
            try
            {
                var url = $"{ApiBaseUrl}/account/{userId}";
                var headers = new Dictionary<string, string>
                {
                    { "Authorization", accessToken },
                };
                var responseMessage = await _restClient.Delete(url, headers);
                var content = await responseMessage.Content.ReadAsStringAsync();
                var response = Deserialise<object>(content);
                response.StatusCode = responseMessage.StatusCode;
                return response;
            }
            catch { }
            return new ValsanoApiResponse<object>();
        }

        public async Task<ValsanoApiResponse<TokensResponse>> RefreshTokens(string refreshToken)
        {
            try
            {
                var url = $"{ApiBaseUrl}/account/tokens/refresh";
                // The refresh token, not an access token, goes in the Authorization header, as in
                // SignOut.
                var headers = new Dictionary<string, string>
                {
                    { "Authorization", refreshToken },
                };
                var responseMessage = await _restClient.Get(url, headers);
                var content = await responseMessage.Content.ReadAsStringAsync();
                var response = Deserialise<TokensResponse>(content);
                response.StatusCode = responseMessage.StatusCode;
                return response;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }

            return new ValsanoApiResponse<TokensResponse>();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Parses the envelope for T. A body of literal null yields null and is turned into an
        /// exception, so callers never dereference it when setting StatusCode. Malformed JSON
        /// throws from Newtonsoft directly, and both cases end in the caller's catch.
        /// </summary>
        private ValsanoApiResponse<T> Deserialise<T>(string json)
        {
            var output = JsonConvert.DeserializeObject<ValsanoApiResponse<T>>(json);
            if (output != null)
                return output;

            throw new Exception();
        }

        #endregion
    }
}
