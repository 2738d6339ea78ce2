/*
 * Holds the id of a newly created challenge.
 */
namespace Valsano.Core.Models.Responses
{
    public class CreateChallengeResponse
    {
        public string Id { get; set; }
    }
}
