/*
 * Implements IValsanoApi over an injected IRestClient, turning each call into an HTTP request
 * against one of two fixed roots: service endpoints under ApiBaseUrl and static JSON files under
 * BlobStorageBaseUrl. Each public method follows the same path. It builds the URL, picks its
 * headers (empty, an Authorization token from the user manager, or If-Modified-Since), sends the
 * request, reads the body as a string and deserialises it inside a try whose catch returns a new,
 * empty response. Service replies already arrive in the ValsanoApiResponse shape. The static files
 * are bare payloads, which the code wraps and stamps with UTC refresh times.
 */
using Newtonsoft.Json;
using Valsano.Common;
using Valsano.Core.Managers;
using Valsano.Core.Models.Requests;
using Valsano.Core.Models.Responses;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace Valsano.Core.Api
{
    /// <summary>
    /// Wraps every service call so that it never throws: any failure, including a transport error,
    /// an unreadable body or JSON that deserialises to null, comes back as a default response
    /// object instead.
    /// </summary>
    public class ValsanoApi : IValsanoApi
    {
        /// <summary>
        /// All HTTP goes through this client, so tests can swap in a fake that returns canned
        /// responses.
        /// </summary>
        private readonly IRestClient _restClient;
        /// <summary>
        /// AuthorisedHeaders reads AuthenticatedUser from this at every authorised call, so signing
        /// in or out between two calls changes the header that is sent.
        /// </summary>
        private readonly IValsanoUserManager _valsanoUserManager;
        /// <summary>
        /// Root for the service endpoints; every service URL here is this value plus a path, and
        /// only GetFile and the static-file calls use other addresses.
        /// </summary>
        private const string ApiBaseUrl = "https://functions-host.example/api";
        /// <summary>
        /// Root for the static JSON files that are fetched with an If-Modified-Since header; every
        /// file read from here sits under /static.
        /// </summary>
        private const string BlobStorageBaseUrl = "https://storage-host.example";

        /// <summary>
        /// Both dependencies are stored without checks. A null rest client surfaces only when the
        /// first call throws inside its try and returns the default response.
        /// </summary>
        public ValsanoApi(IRestClient restClient, IValsanoUserManager valsanoUserManager)
        {
            _restClient = restClient;
            _valsanoUserManager = valsanoUserManager;
        }

        /// <summary>
        /// Anonymous GET with an empty header dictionary. The service returns the whole
        /// ValsanoApiResponse JSON, so Success and Data are taken exactly as sent.
        /// </summary>
        public async Task<ValsanoApiResponse<IList<NewsItem>>> GetNewsItems()
        {
            // The try covers the request, the body read and Deserialise. A transport exception, a
            // cancelled task or a null result therefore all end in the catch below.
            try
            {
                var url = $"{ApiBaseUrl}/news";

                var response = await _restClient.Get(url, new Dictionary<string, string>());

                // The status code is not checked: an error reply whose body still parses as the
                // wrapper is returned as it stands.
                var json = await response.Content.ReadAsStringAsync();

                return Deserialise<ValsanoApiResponse<IList<NewsItem>>>(json);
            }
            catch
            {
                // The exception and its details are dropped here; the caller sees only a wrapper
                // with nothing set.
                return new ValsanoApiResponse<IList<NewsItem>>();
            }
        }

        /// <summary>
        /// Same as GetNewsItems, but with latest=true, and the body is read as a single NewsItem
        /// rather than a list.
        /// </summary>
        public async Task<ValsanoApiResponse<NewsItem>> GetLatestNewsItem()
        {
            try
            {
                var url = $"{ApiBaseUrl}/news?latest=true";

                var response = await _restClient.Get(url, new Dictionary<string, string>());

                var json = await response.Content.ReadAsStringAsync();

                return Deserialise<ValsanoApiResponse<NewsItem>>(json);
            }
            catch
            {
                return new ValsanoApiResponse<NewsItem>();
            }
        }

        /// <summary>
        /// With valsanoId 12, userId "u1", orderBy "date", no cursor and the default limit, the URL
        /// ends in /reviews/12?orderBy=date&amp;userId=u1&amp;limit=10.
        /// </summary>
        public async Task<ValsanoApiResponse<IList<Review>>> GetReviews(int valsanoId, string userId, string orderBy, int limit = 10, string cursor = null)
        {
            try
            {
                var url = $"{ApiBaseUrl}/reviews";

                // An id of zero lists reviews across all events; otherwise the id becomes a path
                // segment. Both branches start the query string, which is why the later parts
                // always join with '&'.
                if (valsanoId != 0)
                {
                    url = $"{url}/{valsanoId}?orderBy={orderBy}";
                }
                else
                {
                    // A null orderBy still adds the parameter, with an empty value, as "orderBy=".
                    url = $"{url}?orderBy={orderBy}";
                }

                // A null or whitespace userId leaves its parameter out entirely, and so does a
                // blank cursor below. The cursor is escaped, so a '+', '/' or '=' in it reaches
                // the server as data.
                if (!string.IsNullOrWhiteSpace(userId))
                {
                    url = $"{url}&userId={userId}";
                }

                if (!string.IsNullOrWhiteSpace(cursor))
                {
                    url = $"{url}&cursor={Uri.EscapeDataString(cursor)}";
                }

                // limit is always added last, after the optional userId and cursor parts.
                url = $"{url}&limit={limit}";

                var response = await _restClient.Get(url, new Dictionary<string, string>());

                var json = await response.Content.ReadAsStringAsync();

                return Deserialise<ValsanoApiResponse<IList<Review>>>(json);
            }
            catch
            {
                return new ValsanoApiResponse<IList<Review>>();
            }
        }

        /// <summary>
        /// Both keys are path segments, giving /reviews/{valsanoId}/{userId}; UpdateReview and
        /// DeleteReview address a review by the same path.
        /// </summary>
        public async Task<ValsanoApiResponse<Review>> GetReview(int valsanoId, string userId)
        {
            try
            {
                var url = $"{ApiBaseUrl}/reviews/{valsanoId}/{userId}";

                var response = await _restClient.Get(url, new Dictionary<string, string>());

                var json = await response.Content.ReadAsStringAsync();

                return Deserialise<ValsanoApiResponse<Review>>(json);
            }
            catch
            {
                return new ValsanoApiResponse<Review>();
            }
        }

        /// <summary>
        /// Posts a multipart form that holds a JSON part with the review fields and one file part
        /// per image, with the current user's token in the Authorization header.
        /// </summary>
        public async Task<ValsanoApiResponse<object>> CreateReview(Review review)
        {
            try
            {
                var url = $"{ApiBaseUrl}/reviews";

                // Only these fields are sent; ReviewId and image data are not part of the JSON for
                // a new review.
                var json = JsonConvert.SerializeObject(new
                {
                    review.ValsanoId,
                    review.UserId,
                    review.Title,
                    review.Body,
                    review.Username
                });

                // The JSON part is named "review"; the image parts added below sit beside it in
                // the same form.
                var content = new MultipartFormDataContent
                {
                    {
                        new StringContent(json, Encoding.UTF8, "application/json"), "review"
                    }
                };

                // Each image becomes its own multipart part, named by its Id, with the Id plus
                // extension as the file name; Images must not be null or the call falls through to
                // the default response.
                foreach (var image in review.Images)
                {
                    // An image with Id "abc" and FileExtension ".jpg" becomes a part named "abc"
                    // with the file name "abc.jpg". StreamContent reads the stream from
                    // OpenReadStream when the request is sent, not here.
                    content
                        .Add
                        (
                            new StreamContent(image.OpenReadStream()),
                            image.Id,
                            $"{image.Id}{image.FileExtension}"
                        );
                }

                // The token is read at this moment; if AuthenticatedUser is null, the
                // Authorization value in the dictionary is null.
                Dictionary<string, string> headers = AuthorisedHeaders();

                var response = await _restClient.Post(url, content, headers);

                var deserialisedResponse = await response.Content.ReadAsStringAsync();

                // Data is deserialised as object, so Newtonsoft leaves any payload as parsed JSON
                // tokens rather than a typed model.
                return Deserialise<ValsanoApiResponse<object>>(deserialisedResponse);
            }
            catch
            {
                return new ValsanoApiResponse<object>();
            }
        }

        /// <summary>
        /// PUTs to the review's own path with the same multipart layout as CreateReview, but the
        /// JSON also carries ReviewId and the list of images to keep.
        /// </summary>
        public async Task<ValsanoApiResponse<object>> UpdateReview(Review review)
        {
            try
            {
                var url = $"{ApiBaseUrl}/reviews/{review.ValsanoId}/{review.UserId}";

                // With image A already stored and image B new, ExistingImageIds serialises as
                // [{"Id":"A"}], a list of objects rather than bare strings, and only B is streamed
                // below. A null Images list throws inside Where and yields the default response.
                var json = JsonConvert.SerializeObject(new
                {
                    review.ReviewId,
                    review.ValsanoId,
                    review.UserId,
                    review.Title,
                    review.Body,
                    review.Username,
                    ExistingImageIds = review
                        .Images
                        .Where(x => !x.IsNew)
                        .Select(x => new
                        {
                            x.Id
                        })
                });

                var content = new MultipartFormDataContent
                {
                    {
                        new StringContent(json, Encoding.UTF8, "application/json"), "review"
                    }
                };

                // Only new images are streamed, which matches the existing ids already in the
                // JSON.
                foreach (var image in review.Images.Where(x => x.IsNew))
                {
                    content
                        .Add
                        (
                            new StreamContent(image.OpenReadStream()),
                            image.Id,
                            $"{image.Id}{image.FileExtension}"
                        );
                }

                Dictionary<string, string> headers = AuthorisedHeaders();

                // PUT rather than POST, on the same /reviews/{valsanoId}/{userId} path that
                // GetReview reads.
                var response = await _restClient.Put(url, content, headers);

                var deserialisedResponse = await response.Content.ReadAsStringAsync();

                return Deserialise<ValsanoApiResponse<object>>(deserialisedResponse);

            }
            catch
            {
                return new ValsanoApiResponse<object>();
            }
        }

        /// <summary>
        /// DELETE with no body on /reviews/{valsanoId}/{userId}; only these two fields of the
        /// review are read.
        /// </summary>
        public async Task<ValsanoApiResponse<object>> DeleteReview(Review review)
        {
            try
            {
                var url = $"{ApiBaseUrl}/reviews/{review.ValsanoId}/{review.UserId}";

                Dictionary<string, string> headers = AuthorisedHeaders();

                var response = await _restClient.Delete(url, headers);

                var deserialisedResponse = await response.Content.ReadAsStringAsync();

                return Deserialise<ValsanoApiResponse<object>>(deserialisedResponse);
            }
            catch
            {
                return new ValsanoApiResponse<object>();
            }
        }

        /// <summary>
        /// reviewUserId takes the slot that GetReview gives to userId, and the liking user's id is
        /// the last segment, after /like/.
        /// </summary>
        public async Task<ValsanoApiResponse<object>> LikeReview(int valsanoId, string reviewUserId, string userId)
        {
            try
            {
                var url = $"{ApiBaseUrl}/reviews/{valsanoId}/{reviewUserId}/like/{userId}";

                Dictionary<string, string> headers = AuthorisedHeaders();

                // A like sends no body; RestClient skips null content.
                var response = await _restClient.Put(url, null, headers);

                var deserialisedResponse = await response.Content.ReadAsStringAsync();

                return Deserialise<ValsanoApiResponse<object>>(deserialisedResponse);
            }
            catch
            {
                return new ValsanoApiResponse<object>();
            }
        }

        /// <summary>
        /// Creating a user needs no Authorization header, unlike UpdateUser.
        /// </summary>
        public async Task<ValsanoApiResponse<string>> CreateUser(CreateUserRequest request)
        {
            try
            {
                var url = $"{ApiBaseUrl}/users";

                // No serializer settings are passed, so Newtonsoft defaults apply: property names
                // go out as the model declares them, and null properties are included.
                var json = JsonConvert.SerializeObject(request);

                var content = new StringContent(json, Encoding.UTF8, "application/json");

                var response = await _restClient.Post(url, content, new Dictionary<string, string>());

                var deserialisedResponse = await response.Content.ReadAsStringAsync();

                // Data is a string here; the service decides what it holds.
                return Deserialise<ValsanoApiResponse<string>>(deserialisedResponse);
            }
            catch
            {
                return new ValsanoApiResponse<string>();
            }
        }

        /// <summary>
        /// Same JSON body as CreateUser, but sent as a PUT to /users/{userId} with the token
        /// header. userId appears only in the path.
        /// </summary>
        public async Task<ValsanoApiResponse<string>> UpdateUser(string userId, UpdateUserRequest request)
        {
            try
            {
                var url = $"{ApiBaseUrl}/users/{userId}";

                var json = JsonConvert.SerializeObject(request);

                var content = new StringContent(json, Encoding.UTF8, "application/json");

                Dictionary<string, string> headers = AuthorisedHeaders();

                var response = await _restClient.Put(url, content, headers);

                var deserialisedResponse = await response.Content.ReadAsStringAsync();

                return Deserialise<ValsanoApiResponse<string>>(deserialisedResponse);
            }
            catch
            {
                return new ValsanoApiResponse<string>();
            }
        }

        public async Task<ValsanoApiResponse<EventData>> GetEvent(int eventId, bool isJunior = false, string locale = null)
        {
            try
            {
                // With eventId 7, isJunior true and locale "de", the URL ends in
                // /events/7?isJunior=True&locale=de, because a bool prints as "True" or "False".
                // An empty locale still adds "&locale=", since only null is skipped.
                var url = $"{ApiBaseUrl}/events/{eventId}?isJunior={isJunior}" + (locale != null ? $"&locale={locale}" : string.Empty);

                var response = await _restClient.Get(url, new Dictionary<string, string>());

                var json = await response.Content.ReadAsStringAsync();

                return Deserialise<ValsanoApiResponse<EventData>>(json);
            }
            catch
            {
                return new ValsanoApiResponse<EventData>();
            }
        }

        /// <summary>
        /// Passes DateTime.MinValue to fetch volunteer history with no date limit.
        /// </summary>
        public Task<ValsanoApiResponse<IList<VolunteerSummary>>> GetVolunteer(string atheleteId)
        {
            // Returns the other overload's task without awaiting it; that overload never throws,
            // because it catches everything itself.
            return GetVolunteer(atheleteId, DateTime.MinValue);
        }

        public async Task<ValsanoApiResponse<IList<VolunteerSummary>>> GetVolunteer(string atheleteId, DateTime startDate)
        {
            try
            {
                // DateTime.MinValue means no start date, so the date segment is left off;
                // otherwise a date such as 5 June 2023 adds "/20230605".
                var startDateUrlPart = startDate != DateTime.MinValue
                    ? $"/{startDate:yyyyMMdd}"
                    : string.Empty;

                // An athlete id "A123" with no start date gives /volunteers/A123; the id goes into
                // the path as given.
                var url = $"{ApiBaseUrl}/volunteers/{atheleteId}{startDateUrlPart}";

                var response = await _restClient.Get(url, new Dictionary<string, string>());

                var json = await response.Content.ReadAsStringAsync();

                return Deserialise<ValsanoApiResponse<IList<VolunteerSummary>>>(json);
            }
            catch
            {
                return new ValsanoApiResponse<IList<VolunteerSummary>>();
            }
        }

        /// <summary>
        /// No Authorization header is sent; the conditional date is the only header.
        /// </summary>
        public async Task<ValsanoApiResponse<ValsanoCancellations>> GetCancellations(DateTime lastUpdateDate)
        {
            try
            {
                // The file name is fixed; GetStats, GetGeneralStats and GetSupporters read other
                // files in the same /static folder.
                var url = $"{BlobStorageBaseUrl}/static/cancellationsV2.json";

                // Builds an HTTP-date such as "Mon, 05 Jun 2023 09:30:00 GMT"; the invariant
                // culture keeps day and month names in English, and the value is only correct if
                // lastUpdateDate is already in UTC.
                Dictionary<string, string> headers = new Dictionary<string, string>
                {
                    {"If-Modified-Since", lastUpdateDate.ToString("ddd, dd MMM yyyy HH:mm:ss", CultureInfo.InvariantCulture) + " GMT" }
                };

                var response = await _restClient.Get
                (
                    url,
                    headers
                );

                // A 304 carries no body, so this returns before any read; callers should keep
                // their cached data when NotModified is set, since Success stays false here.
                if (response.StatusCode == HttpStatusCode.NotModified)
                {
                    // NotModified is the only thing set, so Data stays null here and must not be
                    // read.
                    return new ValsanoApiResponse<ValsanoCancellations>
                    {
                        NotModified = true
                    };
                }

                // Any other status, including an error, falls through to this read. An error body
                // that is not a JSON array makes Deserialise throw, and the catch returns the
                // default response.
                var json = await response.Content.ReadAsStringAsync();

                // Unlike the web service calls, this static file is a bare JSON array, so the
                // response wrapper is built here and both refresh dates are stamped with the
                // current UTC time.
                return new ValsanoApiResponse<ValsanoCancellations>
                {
                    Success = true,
                    Data = new ValsanoCancellations
                    {
                        Cancellations = Deserialise<List<ValsanoCancellation>>(json),
                        LastRefreshDate = DateTime.UtcNow,
                        LastRefreshAttemptDate = DateTime.UtcNow
                    }
                };
            }
            catch
            {
                return new ValsanoApiResponse<ValsanoCancellations>();
            }
        }

        /// <summary>
        /// Works like GetCancellations: a 304 gives NotModified, otherwise the bare array is
        /// wrapped with fresh UTC refresh dates.
        /// </summary>
        public async Task<ValsanoApiResponse<ValsanoStats>> GetStats(DateTime lastUpdateDate)
        {
            try
            {
                // This file is a bare JSON array of per-event stats. GetEventStats reuses this
                // method rather than fetching the file again.
                var url = $"{BlobStorageBaseUrl}/static/eventStatsV2.json";

                // Same header as IfModifiedSinceHeaders builds; a change to the date layout has to
                // be made here, in GetCancellations and in that helper.
                Dictionary<string, string> headers = new Dictionary<string, string>
                {
                    {"If-Modified-Since", lastUpdateDate.ToString("ddd, dd MMM yyyy HH:mm:ss", CultureInfo.InvariantCulture) + " GMT" }
                };

                var response = await _restClient.Get
                (
                    url,
                    headers
                );

                if (response.StatusCode == HttpStatusCode.NotModified)
                {
                    return new ValsanoApiResponse<ValsanoStats>
                    {
                        NotModified = true
                    };
                }

                var json = await response.Content.ReadAsStringAsync();

                // If the body deserialises to null, for example an empty 200 body, Deserialise
                // throws before this wrapper exists, so no success is reported without data.
                return new ValsanoApiResponse<ValsanoStats>
                {
                    Success = true,
                    Data = new ValsanoStats
                    {
                        EventStats = Deserialise<List<ValsanoEventStats>>(json),
                        LastRefreshDate = DateTime.UtcNow,
                        LastRefreshAttemptDate = DateTime.UtcNow
                    }
                };
            }
            catch
            {
                return new ValsanoApiResponse<ValsanoStats>();
            }
        }

        public async Task<ValsanoApiResponse<GetActivitiesResponse>> GetActivities(string barcode, DateTime startDate)
        {
            try
            {
                // DateTime.MinValue asks for every activity; otherwise a date such as 5 June 2023
                // adds "/20230605" and only activities from that date on come back.
                var startDateUrlPart = startDate != DateTime.MinValue
                    ? $"/{startDate:yyyyMMdd}"
                    : string.Empty;

                // A barcode "A42" with no start date gives /athletes/A42/activities; the barcode
                // goes into the path as given.
                var url = $"{ApiBaseUrl}/athletes/{barcode}/activities{startDateUrlPart}";

                var response = await _restClient.Get(url, new Dictionary<string, string>());

                var json = await response.Content.ReadAsStringAsync();

                // The service wraps GetActivitiesResponse itself, so unlike the static files this
                // is deserialised straight into the response type.
                return Deserialise<ValsanoApiResponse<GetActivitiesResponse>>(json);
            }
            catch
            {
                return new ValsanoApiResponse<GetActivitiesResponse>();
            }
        }

        public async Task<ValsanoApiResponse<EventPlanner>> SyncEventPlanner(string userId, SyncEventPlannerRequest request)
        {
            try
            {
                // The planner belongs to the user named in the path; the reply's Data is an
                // EventPlanner.
                var url = $"{ApiBaseUrl}/users/{userId}/planner";

                var content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");

                // The whole request object is serialised as JSON and sent with a PUT and the token
                // header.
                var response = await _restClient.Put(url, content, AuthorisedHeaders());

                var json = await response.Content.ReadAsStringAsync();

                return Deserialise<ValsanoApiResponse<EventPlanner>>(json);
            }
            catch
            {
                return new ValsanoApiResponse<EventPlanner>();
            }
        }

        public async Task<ValsanoApiResponse<IList<CustomChallenge>>> GetSubscribedChallenges(string userId)
        {
            try
            {
                // A GET that still sends the token header, like GetChallenges; GetChallenge for a
                // single challenge sends none.
                var url = $"{ApiBaseUrl}/users/{userId}/challenges";

                var response = await _restClient.Get(url, AuthorisedHeaders());

                var json = await response.Content.ReadAsStringAsync();

                return Deserialise<ValsanoApiResponse<IList<CustomChallenge>>>(json);
            }
            catch
            {
                return new ValsanoApiResponse<IList<CustomChallenge>>();
            }
        }

        public async Task<ValsanoApiResponse<IList<CustomChallenge>>> GetChallenges(string userId, string cursor, int limit, string orderBy, string search)
        {
            try
            {
                // userId "u1", limit 20, orderBy "recent", cursor "c+1" and search "5k run" give
                // /challenges?userId=u1&limit=20&orderBy=recent&cursor=c%2B1&search=5k%20run,
                // because EscapeDataString encodes '+' and spaces.
                var url = $"{ApiBaseUrl}/challenges?userId={userId}&limit={limit}&orderBy={orderBy}";

                // The cursor and the search text are only sent when there is one.
                if (!string.IsNullOrWhiteSpace(cursor))
                {
                    url = $"{url}&cursor={Uri.EscapeDataString(cursor)}";
                }

                if (!string.IsNullOrWhiteSpace(search))
                {
                    url = $"{url}&search={Uri.EscapeDataString(search)}";
                }

                var response = await _restClient.Get(url, AuthorisedHeaders());

                var json = await response.Content.ReadAsStringAsync();

                return Deserialise<ValsanoApiResponse<IList<CustomChallenge>>>(json);
            }
            catch
            {
                return new ValsanoApiResponse<IList<CustomChallenge>>();
            }
        }

        public async Task<ValsanoApiResponse<CustomChallenge>> GetChallenge(string challengeId, string userId)
        {
            try
            {
                // userId comes before challengeId in the path, although the parameters are
                // declared the other way round. UpdateChallenge, DeleteChallenge and both
                // subscriber calls use the same userId-then-challengeId layout.
                var url = $"{ApiBaseUrl}/challenges/{userId}/{challengeId}";

                var response = await _restClient.Get(url, new Dictionary<string, string>());

                var json = await response.Content.ReadAsStringAsync();

                return Deserialise<ValsanoApiResponse<CustomChallenge>>(json);
            }
            catch
            {
                return new ValsanoApiResponse<CustomChallenge>();
            }
        }

        public async Task<ValsanoApiResponse<CreateChallengeResponse>> CreateChallenge(CreateUpdateChallengeRequest request)
        {
            try
            {
                // POSTs the request as JSON with the token header; the created challenge's details
                // come back as CreateChallengeResponse.
                var url = $"{ApiBaseUrl}/challenges";

                var content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");

                var response = await _restClient.Post(url, content, AuthorisedHeaders());

                var json = await response.Content.ReadAsStringAsync();

                return Deserialise<ValsanoApiResponse<CreateChallengeResponse>>(json);
            }
            catch
            {
                return new ValsanoApiResponse<CreateChallengeResponse>();
            }
        }

        public async Task<ValsanoApiResponse<UpdateChallengeResponse>> UpdateChallenge(string challengeId, CreateUpdateChallengeRequest request)
        {
            try
            {
                // The user segment comes from request.UserId, not from an argument, so the request
                // must carry it. A null request throws here and returns the default response.
                var url = $"{ApiBaseUrl}/challenges/{request.UserId}/{challengeId}";

                var content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");

                var response = await _restClient.Put(url, content, AuthorisedHeaders());

                var json = await response.Content.ReadAsStringAsync();

                return Deserialise<ValsanoApiResponse<UpdateChallengeResponse>>(json);
            }
            catch
            {
                return new ValsanoApiResponse<UpdateChallengeResponse>();
            }
        }

        public async Task<ValsanoApiResponse<object>> DeleteChallenge(string challengeId, string userId)
        {
            try
            {
                // Same path as GetChallenge, but a DELETE with the token header.
                var url = $"{ApiBaseUrl}/challenges/{userId}/{challengeId}";

                var response = await _restClient.Delete(url, AuthorisedHeaders());

                var json = await response.Content.ReadAsStringAsync();

                return Deserialise<ValsanoApiResponse<object>>(json);
            }
            catch
            {
                return new ValsanoApiResponse<object>();
            }
        }

        public async Task<ValsanoApiResponse<object>> SubscribeToChallenge(string challengeId, string challengeUserId, SubscribeToChallengeRequest request)
        {
            try
            {
                // challengeUserId fills the user slot of the challenge path; the subscribing
                // user's details travel only in the JSON body.
                var url = $"{ApiBaseUrl}/challenges/{challengeUserId}/{challengeId}/subscribers";

                var content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");

                var response = await _restClient.Post(url, content, AuthorisedHeaders());

                var json = await response.Content.ReadAsStringAsync();

                return Deserialise<ValsanoApiResponse<object>>(json);
            }
            catch
            {
                return new ValsanoApiResponse<object>();
            }
        }

        public async Task<ValsanoApiResponse<object>> UnsubscribeFromChallenge(string challengeId, string challengeUserId, string userId)
        {
            try
            {
                // The subscriber's id is the last segment, so the same /subscribers collection
                // takes a POST to add a subscriber and a DELETE on an item to remove one.
                var url = $"{ApiBaseUrl}/challenges/{challengeUserId}/{challengeId}/subscribers/{userId}";

                var response = await _restClient.Delete(url, AuthorisedHeaders());

                var json = await response.Content.ReadAsStringAsync();

                return Deserialise<ValsanoApiResponse<object>>(json);
            }
            catch
            {
                return new ValsanoApiResponse<object>();
            }
        }

        public async Task<ValsanoApiResponse<IList<League>>> GetLeagues(bool includeRecent, int limit, string cursor)
        {
            try
            {
                // includeRecent false, limit 5 and no cursor give
                // /leagues?includeRecent=False&limit=5. League reads send no token.
                var url = $"{ApiBaseUrl}/leagues?includeRecent={includeRecent}&limit={limit}";

                if (!string.IsNullOrWhiteSpace(cursor))
                {
                    url = $"{url}&cursor={Uri.EscapeDataString(cursor)}";
                }

                var response = await _restClient.Get(url, new Dictionary<string, string>());

                var json = await response.Content.ReadAsStringAsync();

                return Deserialise<ValsanoApiResponse<IList<League>>>(json);
            }
            catch
            {
                return new ValsanoApiResponse<IList<League>>();
            }
        }

        public async Task<ValsanoApiResponse<League>> GetLeague(string code)
        {
            try
            {
                // The code is the league's path key, shared with JoinLeague and LeaveLeague.
                var url = $"{ApiBaseUrl}/leagues/{code}";

                var response = await _restClient.Get(url, new Dictionary<string, string>());

                var json = await response.Content.ReadAsStringAsync();

                return Deserialise<ValsanoApiResponse<League>>(json);
            }
            catch
            {
                return new ValsanoApiResponse<League>();
            }
        }

        public async Task<ValsanoApiResponse<League>> CreateLeague(CreateLeagueRequest request)
        {
            try
            {
                var url = $"{ApiBaseUrl}/leagues";

                var content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");

                // Creating and joining both return the league in Data.
                var response = await _restClient.Post(url, content, AuthorisedHeaders());

                var json = await response.Content.ReadAsStringAsync();

                return Deserialise<ValsanoApiResponse<League>>(json);
            }
            catch
            {
                return new ValsanoApiResponse<League>();
            }
        }

        public async Task<ValsanoApiResponse<League>> JoinLeague(JoinLeagueRequest request, string code)
        {
            try
            {
                // Joining POSTs to the league's players collection; LeaveLeague deletes
                // /players/{userId} from the same collection.
                var url = $"{ApiBaseUrl}/leagues/{code}/players";

                var content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");

                var response = await _restClient.Post(url, content, AuthorisedHeaders());

                var json = await response.Content.ReadAsStringAsync();

                return Deserialise<ValsanoApiResponse<League>>(json);
            }
            catch
            {
                return new ValsanoApiResponse<League>();
            }
        }

        public async Task<ValsanoApiResponse<object>> LeaveLeague(string code, string userId)
        {
            try
            {
                var url = $"{ApiBaseUrl}/leagues/{code}/players/{userId}";

                var response = await _restClient.Delete(url, AuthorisedHeaders());

                var json = await response.Content.ReadAsStringAsync();

                return Deserialise<ValsanoApiResponse<object>>(json);
            }
            catch
            {
                return new ValsanoApiResponse<object>();
            }
        }

        public async Task<ValsanoApiResponse<IList<ValsanonerLookup>>> SearchAthletes(string searchTerm)
        {
            try
            {
                // The term is escaped. A null searchTerm makes EscapeDataString throw
                // ArgumentNullException, which ends in the default response; SearchGroups below
                // behaves the same.
                var url = $"{ApiBaseUrl}/athletes?search={Uri.EscapeDataString(searchTerm)}";

                var response = await _restClient.Get(url, new Dictionary<string, string>());

                var json = await response.Content.ReadAsStringAsync();

                return Deserialise<ValsanoApiResponse<IList<ValsanonerLookup>>>(json);
            }
            catch
            {
                return new ValsanoApiResponse<IList<ValsanonerLookup>>();
            }
        }

        public async Task<ValsanoApiResponse<IList<ClubLookup>>> SearchGroups(string name)
        {
            try
            {
                var url = $"{ApiBaseUrl}/groups?search={Uri.EscapeDataString(name)}";

                var response = await _restClient.Get(url, new Dictionary<string, string>());

                var json = await response.Content.ReadAsStringAsync();

                return Deserialise<ValsanoApiResponse<IList<ClubLookup>>>(json);
            }
            catch
            {
                return new ValsanoApiResponse<IList<ClubLookup>>();
            }
        }

        public async Task<ValsanoApiResponse<IList<AgeGradeSummary>>> GetAgeGradeRecordsForEvent(int eventId)
        {
            try
            {
                // The two record lists differ only in the last path segment: agegrade here,
                // agecategory below.
                var url = $"{ApiBaseUrl}/events/{eventId}/records/agegrade";

                var response = await _restClient.Get(url, new Dictionary<string, string>());

                var json = await response.Content.ReadAsStringAsync();

                return Deserialise<ValsanoApiResponse<IList<AgeGradeSummary>>>(json);
            }
            catch
            {
                return new ValsanoApiResponse<IList<AgeGradeSummary>>();
            }
        }

        public async Task<ValsanoApiResponse<IList<AgeCategoryRecord>>> GetAgeCategoryRecordsForEvent(int eventId)
        {
            try
            {
                var url = $"{ApiBaseUrl}/events/{eventId}/records/agecategory";

                var response = await _restClient.Get(url, new Dictionary<string, string>());

                var json = await response.Content.ReadAsStringAsync();

                return Deserialise<ValsanoApiResponse<IList<AgeCategoryRecord>>>(json);
            }
            catch
            {
                return new ValsanoApiResponse<IList<AgeCategoryRecord>>();
            }
        }

        public async Task<ValsanoApiResponse<IList<AthleteResult>>> GetFastestAthletesForEvent(int eventId, string filter)
        {
            try
            {
                // A filter of "a b" for event 3 gives /events/3/fastest?filter=a%20b; it is the
                // only query part, so it starts with '?'.
                var url = $"{ApiBaseUrl}/events/{eventId}/fastest";

                // No filter lists the fastest athletes of every age and gender.
                if (!string.IsNullOrWhiteSpace(filter))
                {
                    url = $"{url}?filter={Uri.EscapeDataString(filter)}";
                }

                var response = await _restClient.Get(url, new Dictionary<string, string>());

                var json = await response.Content.ReadAsStringAsync();

                return Deserialise<ValsanoApiResponse<IList<AthleteResult>>>(json);
            }
            catch
            {
                return new ValsanoApiResponse<IList<AthleteResult>>();
            }
        }

        public async Task<ValsanoApiResponse<IList<AthleteResult>>> GetClubResultsForEvent(int eventId, string groupId)
        {
            try
            {
                // The group id is a path segment: event 3 and group "g9" give /events/3/groups/g9.
                var url = $"{ApiBaseUrl}/events/{eventId}/groups/{groupId}";

                var response = await _restClient.Get(url, new Dictionary<string, string>());

                var json = await response.Content.ReadAsStringAsync();

                return Deserialise<ValsanoApiResponse<IList<AthleteResult>>>(json);
            }
            catch
            {
                return new ValsanoApiResponse<IList<AthleteResult>>();
            }
        }

        public async Task<ValsanoApiResponse<object>> CreateEventSurvey(CreateEventSurveyRequest request, int eventId)
        {
            try
            {
                // The event id comes from its own argument, not from the request, and the token is
                // attached.
                var url = $"{ApiBaseUrl}/events/{eventId}/surveys";

                var content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");

                var response = await _restClient.Post(url, content, AuthorisedHeaders());

                var json = await response.Content.ReadAsStringAsync();

                return Deserialise<ValsanoApiResponse<object>>(json);
            }
            catch
            {
                return new ValsanoApiResponse<object>();
            }
        }

        public async Task<ValsanoApiResponse<object>> ReportItem(ReportReviewRequest request)
        {
            try
            {
                // Every report goes to the one /reports endpoint with the token header; only the
                // request body says what is reported.
                var url = $"{ApiBaseUrl}/reports";

                var content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");

                var response = await _restClient.Post(url, content, AuthorisedHeaders());

                var json = await response.Content.ReadAsStringAsync();

                return Deserialise<ValsanoApiResponse<object>>(json);
            }
            catch
            {
                return new ValsanoApiResponse<object>();
            }
        }

        /// <summary>
        /// Works like GetStats, in the shape that the location manager keeps.
        /// </summary>
        public async Task<ValsanoApiResponse<ValsanoStats<List<ValsanoEventStats>>>> GetEventStats(DateTime lastUpdateDate)
        {
            // GetStats never throws, and its default response has null Data, which is mapped to
            // null below rather than read.
            var response = await GetStats(lastUpdateDate);

            // Success and NotModified are copied, so a 304 still reads as NotModified. Data is
            // rebuilt with EventStats moved into the generic Stats property, and both dates are
            // kept.
            return new ValsanoApiResponse<ValsanoStats<List<ValsanoEventStats>>>
            {
                Success = response.Success,
                NotModified = response.NotModified,
                Data = response.Data == null ? null : new ValsanoStats<List<ValsanoEventStats>>
                {
                    Stats = response.Data.EventStats,
                    LastRefreshDate = response.Data.LastRefreshDate,
                    LastRefreshAttemptDate = response.Data.LastRefreshAttemptDate
                }
            };
        }

        /// <summary>
        /// A static file like the stats: a 304 gives NotModified, otherwise the body is stamped
        /// with fresh UTC refresh dates.
        /// </summary>
        public async Task<ValsanoApiResponse<ValsanoStats<ValsanoGeneralStats>>> GetGeneralStats(DateTime lastUpdateDate)
        {
            try
            {
                var url = $"{BlobStorageBaseUrl}/static/generalStats.json";

                // The shared helper builds the same header as the inline code in GetCancellations
                // and GetStats.
                var response = await _restClient.Get(url, IfModifiedSinceHeaders(lastUpdateDate));

                if (response.StatusCode == HttpStatusCode.NotModified)
                {
                    return new ValsanoApiResponse<ValsanoStats<ValsanoGeneralStats>>
                    {
                        NotModified = true
                    };
                }

                var json = await response.Content.ReadAsStringAsync();

                // This file is a single JSON object, not an array, so it deserialises straight
                // into ValsanoGeneralStats; a null result throws before Success is set.
                return new ValsanoApiResponse<ValsanoStats<ValsanoGeneralStats>>
                {
                    Success = true,
                    Data = new ValsanoStats<ValsanoGeneralStats>
                    {
                        Stats = Deserialise<ValsanoGeneralStats>(json),
                        LastRefreshDate = DateTime.UtcNow,
                        LastRefreshAttemptDate = DateTime.UtcNow
                    }
                };
            }
            catch
            {
                return new ValsanoApiResponse<ValsanoStats<ValsanoGeneralStats>>();
            }
        }

        /// <summary>
        /// A static file like the stats, holding the bare list of supporters.
        /// </summary>
        public async Task<ValsanoApiResponse<AppSupporters>> GetSupporters(DateTime lastUpdateDate)
        {
            try
            {
                // The body is a bare JSON array of AppSupporter items, wrapped below in the same
                // way as the cancellations.
                var url = $"{BlobStorageBaseUrl}/static/supporters.json";

                var response = await _restClient.Get(url, IfModifiedSinceHeaders(lastUpdateDate));

                if (response.StatusCode == HttpStatusCode.NotModified)
                {
                    return new ValsanoApiResponse<AppSupporters>
                    {
                        NotModified = true
                    };
                }

                var json = await response.Content.ReadAsStringAsync();

                return new ValsanoApiResponse<AppSupporters>
                {
                    Success = true,
                    Data = new AppSupporters
                    {
                        Supporters = Deserialise<List<AppSupporter>>(json),
                        LastRefreshDate = DateTime.UtcNow,
                        LastRefreshAttemptDate = DateTime.UtcNow
                    }
                };
            }
            catch
            {
                return new ValsanoApiResponse<AppSupporters>();
            }
        }

        /// <summary>
        /// Returns the raw body text without deserialising it, so it succeeds for any response that
        /// can be read, whatever its status code.
        /// </summary>
        public async Task<ValsanoApiResponse<string>> GetFile(string url)
        {
            try
            {
                // The url is used as given, not joined to either base address.
                var response = await _restClient.Get(url, new Dictionary<string, string>());

                // An empty body still gives Success with an empty string as Data, because
                // Deserialise and its null check are not used here.
                var file = await response.Content.ReadAsStringAsync();

                return new ValsanoApiResponse<string>
                {
                    Data = file,
                    Success = true
                };
            }
            catch
            {
                return new ValsanoApiResponse<string>();
            }
        }

        /// <summary>
        /// The signed-in user's access token, for the calls that change what a user owns.
        /// </summary>
        private Dictionary<string, string> AuthorisedHeaders()
        {
            // A new dictionary is built on each call, so the token is read fresh. GetAccessToken
            // runs only when AuthenticatedUser is not null; otherwise the Authorization value is
            // null.
            return new Dictionary<string, string>
            {
                {"Authorization", _valsanoUserManager.AuthenticatedUser?.GetAccessToken()}
            };
        }

        /// <summary>
        /// HH gives a 24-hour clock and " GMT" is appended as literal text, so DateTime.MinValue,
        /// for example, gives "Mon, 01 Jan 0001 00:00:00 GMT".
        /// </summary>
        private Dictionary<string, string> IfModifiedSinceHeaders(DateTime lastUpdateDate)
        {
            return new Dictionary<string, string>
            {
                {"If-Modified-Since", lastUpdateDate.ToString("ddd, dd MMM yyyy HH:mm:ss", CultureInfo.InvariantCulture) + " GMT" }
            };
        }

        /// <summary>
        /// Turns a null result (for example from a body of "null" or an empty body) into an
        /// exception, so the caller's catch returns the default response rather than passing null
        /// on.
        /// </summary>
        private T Deserialise<T>(string json)
        {
            // A null json string makes DeserializeObject throw ArgumentNullException, which the
            // caller's catch also absorbs.
            T deserialisedObject = JsonConvert.DeserializeObject<T>(json);

            // For a value type T this test is never true, so a 0 or false result passes through
            // unchanged.
            if (deserialisedObject == null)
            {
                // The exception carries no message; it exists only to reach the caller's catch
                // block.
                throw new Exception();
            }

            return deserialisedObject;
        }
    }
}
