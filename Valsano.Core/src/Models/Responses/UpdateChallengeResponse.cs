/*
 * Holds the version number returned after a challenge update.
 */
namespace Valsano.Core.Models.Responses
{
    public class UpdateChallengeResponse
    {
        public int Version { get; set; }
    }
}
