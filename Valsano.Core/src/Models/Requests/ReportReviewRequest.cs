/*
 * Describes a report on an item through its type and id, a user id and a free-text message.
 */
namespace Valsano.Core.Models.Requests
{
    public class ReportReviewRequest
    {
        public string Type { get; set; }
        public string ItemId { get; set; }
        public string UserId { get; set; }
        public string Message { get; set; }
    }
}
