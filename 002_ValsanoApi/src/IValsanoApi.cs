using Valsano.Common;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Valsano.Api
{
    /// <summary>
    /// Every method returns a response object rather than throwing; a failure shows up as a default
    /// response with Success unset.
    /// </summary>
    public interface IValsanoApi
    {
        Task<ValsanoApiResponse<IList<NewsItem>>> GetNewsItems();
        Task<ValsanoApiResponse<NewsItem>> GetLatestNewsItem();

        Task<ValsanoApiResponse<IList<Review>>> GetReviews(int valsanoId, string userId, int offset, string orderBy, int limit);
        Task<ValsanoApiResponse<Review>> GetReview(int valsanoId, string userId);
        Task<ValsanoApiResponse<object>> PostReview(Review review, string accessToken);
        Task<ValsanoApiResponse<object>> UpdateReview(Review review, string accessToken);
        Task<ValsanoApiResponse<object>> DeleteReview(Review review, string accessToken);
        Task<ValsanoApiResponse<object>> LikeReview(int valsanoId, string reviewUserId, string userId, string accessToken);

        Task<ValsanoApiResponse<string>> CreateUser(string username);
        Task<ValsanoApiResponse<string>> UpdateUser(string userId, string username, string accessToken);

        Task<ValsanoApiResponse<EventData>> GetEvent(int eventId, bool isJunior);
        /// <summary>
        /// Same as the two-argument form with no start date.
        /// </summary>
        Task<ValsanoApiResponse<IList<VolunteerSummary>>> GetVolunteer(string atheleteId);
        Task<ValsanoApiResponse<IList<VolunteerSummary>>> GetVolunteer(string atheleteId, DateTime startDate);

        /// <summary>
        /// lastUpdateDate is sent as If-Modified-Since, so a NotModified response means the cached
        /// copy is still current.
        /// </summary>
        Task<ValsanoApiResponse<ValsanoCancellations>> GetCancellations(DateTime lastUpdateDate);
        Task<ValsanoApiResponse<ValsanoStats>> GetStats(DateTime lastUpdateDate);

        /// <summary>
        /// Fetches any absolute url and returns its body as text.
        /// </summary>
        Task<ValsanoApiResponse<string>> GetFile(string url);
    }
}
