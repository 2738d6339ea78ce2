/*
 * Holds only the user id for subscribing to a challenge.
 */
namespace Valsano.Core.Models.Requests
{
    public class SubscribeToChallengeRequest
    {
        public string UserId { get; set; }
    }
}
