/*
 * Declares one interface for all of the app's remote data: news, reviews, users, events and
 * volunteering, activities and the event planner, challenges, leagues, search, event records,
 * surveys, reports and a raw file fetch. Every member is asynchronous and returns a
 * ValsanoApiResponse around its payload type, with object used where a call only reports whether
 * it worked. Paged lists take a cursor string and a limit. The members that take lastUpdateDate
 * read static files, so a caller can skip reloading when nothing has changed.
 */
using Valsano.Common;
using Valsano.Core.Models.Requests;
using Valsano.Core.Models.Responses;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Valsano.Core.Api
{
    /// <summary>
    /// Every method returns a response object rather than throwing; a failure shows up as a default
    /// response with Success unset.
    /// </summary>
    public interface IValsanoApi
    {
        Task<ValsanoApiResponse<IList<NewsItem>>> GetNewsItems();
        Task<ValsanoApiResponse<NewsItem>> GetLatestNewsItem();

        /// <summary>
        /// In ValsanoApi, orderBy and limit are always sent, while userId and cursor are added only
        /// when they are not blank.
        /// </summary>
        Task<ValsanoApiResponse<IList<Review>>> GetReviews(int valsanoId, string userId, string orderBy, int limit = 10, string cursor = null);
        Task<ValsanoApiResponse<Review>> GetReview(int valsanoId, string userId);
        /// <summary>
        /// The review's Images are uploaded as file parts next to its JSON fields, and the current
        /// user's token is attached.
        /// </summary>
        Task<ValsanoApiResponse<object>> CreateReview(Review review);
        /// <summary>
        /// Sends the ids of images the review already has and uploads only the images marked as
        /// new.
        /// </summary>
        Task<ValsanoApiResponse<object>> UpdateReview(Review review);
        Task<ValsanoApiResponse<object>> DeleteReview(Review review);
        /// <summary>
        /// reviewUserId takes the path slot that GetReview gives to userId, and userId goes after
        /// /like/, so swapping them builds a different URL.
        /// </summary>
        Task<ValsanoApiResponse<object>> LikeReview(int valsanoId, string reviewUserId, string userId);

        Task<ValsanoApiResponse<string>> CreateUser(CreateUserRequest request);
        Task<ValsanoApiResponse<string>> UpdateUser(string userId, UpdateUserRequest request);

        /// <summary>
        /// isJunior is always sent as True or False; locale is added only when it is not null.
        /// </summary>
        Task<ValsanoApiResponse<EventData>> GetEvent(int eventId, bool isJunior = false, string locale = null);
        /// <summary>
        /// Same as the two-argument form with no start date.
        /// </summary>
        Task<ValsanoApiResponse<IList<VolunteerSummary>>> GetVolunteer(string atheleteId);
        /// <summary>
        /// Passing DateTime.MinValue builds the same URL as the one-argument overload.
        /// </summary>
        Task<ValsanoApiResponse<IList<VolunteerSummary>>> GetVolunteer(string atheleteId, DateTime startDate);

        /// <summary>
        /// lastUpdateDate is sent as If-Modified-Since, so a NotModified response means the cached
        /// copy is still current.
        /// </summary>
        Task<ValsanoApiResponse<ValsanoCancellations>> GetCancellations(DateTime lastUpdateDate);
        /// <summary>
        /// On success, Data carries new UTC LastRefreshDate and LastRefreshAttemptDate values for
        /// the caller to keep and pass back on the next call.
        /// </summary>
        Task<ValsanoApiResponse<ValsanoStats>> GetStats(DateTime lastUpdateDate);
        /// <summary>
        /// ValsanoApi builds this from GetStats, so it reads the same file and carries the same
        /// NotModified result.
        /// </summary>
        Task<ValsanoApiResponse<ValsanoStats<List<ValsanoEventStats>>>> GetEventStats(DateTime lastUpdateDate);
        Task<ValsanoApiResponse<ValsanoStats<ValsanoGeneralStats>>> GetGeneralStats(DateTime lastUpdateDate);
        Task<ValsanoApiResponse<AppSupporters>> GetSupporters(DateTime lastUpdateDate);

        Task<ValsanoApiResponse<GetActivitiesResponse>> GetActivities(string barcode, DateTime startDate);
        Task<ValsanoApiResponse<EventPlanner>> SyncEventPlanner(string userId, SyncEventPlannerRequest request);
        Task<ValsanoApiResponse<IList<CustomChallenge>>> GetSubscribedChallenges(string userId);
        Task<ValsanoApiResponse<IList<CustomChallenge>>> GetChallenges(string userId, string cursor, int limit, string orderBy, string search);
        Task<ValsanoApiResponse<CustomChallenge>> GetChallenge(string challengeId, string userId);
        Task<ValsanoApiResponse<CreateChallengeResponse>> CreateChallenge(CreateUpdateChallengeRequest request);
        Task<ValsanoApiResponse<UpdateChallengeResponse>> UpdateChallenge(string challengeId, CreateUpdateChallengeRequest request);
        Task<ValsanoApiResponse<object>> DeleteChallenge(string challengeId, string userId);
        Task<ValsanoApiResponse<object>> SubscribeToChallenge(string challengeId, string challengeUserId, SubscribeToChallengeRequest request);
        Task<ValsanoApiResponse<object>> UnsubscribeFromChallenge(string challengeId, string challengeUserId, string userId);
        /// <summary>
        /// includeRecent and limit are always in the query; cursor is added only when it is not
        /// blank.
        /// </summary>
        Task<ValsanoApiResponse<IList<League>>> GetLeagues(bool includeRecent, int limit, string cursor);
        Task<ValsanoApiResponse<League>> GetLeague(string code);
        Task<ValsanoApiResponse<League>> CreateLeague(CreateLeagueRequest request);
        Task<ValsanoApiResponse<League>> JoinLeague(JoinLeagueRequest request, string code);
        Task<ValsanoApiResponse<object>> LeaveLeague(string code, string userId);
        Task<ValsanoApiResponse<IList<ValsanonerLookup>>> SearchAthletes(string searchTerm);
        Task<ValsanoApiResponse<IList<ClubLookup>>> SearchGroups(string name);
        Task<ValsanoApiResponse<IList<AgeGradeSummary>>> GetAgeGradeRecordsForEvent(int eventId);
        Task<ValsanoApiResponse<IList<AgeCategoryRecord>>> GetAgeCategoryRecordsForEvent(int eventId);
        Task<ValsanoApiResponse<IList<AthleteResult>>> GetFastestAthletesForEvent(int eventId, string filter);
        Task<ValsanoApiResponse<IList<AthleteResult>>> GetClubResultsForEvent(int eventId, string groupId);
        Task<ValsanoApiResponse<object>> CreateEventSurvey(CreateEventSurveyRequest request, int eventId);
        Task<ValsanoApiResponse<object>> ReportItem(ReportReviewRequest request);

        /// <summary>
        /// Fetches any absolute url and returns its body as text.
        /// </summary>
        Task<ValsanoApiResponse<string>> GetFile(string url);
    }
}
