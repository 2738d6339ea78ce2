/*
 * Holds the outcome of a challenge sync as a success flag and an error text.
 */
namespace Valsano.Core.Models
{
    public class ChallengeSyncResult
    {
        public bool Success { get; set; }
        public string Error { get; set; }
    }
}
