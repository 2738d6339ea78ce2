/*
 * Pairs two Challenge instances, and Name and Description read from YourChallenge, so
 * YourChallenge must be set before either is read.
 */
namespace Valsano.Models
{
    public class ChallengeComparison
    {
        public string Name => YourChallenge.FormattedName;

        public string Description => YourChallenge.Description;

        public Challenge YourChallenge { get; set; }

        public Challenge TheirChallenge { get; set; }
    }
}
