/*
 * Identifies a challenge the user has switched off, by its id alone.
 */
namespace Valsano.Common
{
    public class DisabledChallenge
    {
        public string Id { get; set; }
    }
}
