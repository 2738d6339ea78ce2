namespace Valsano.Common
{
    /// <summary>
    /// Totals for a club's membership: valsanos run and people taking part.
    /// </summary>
    public class ClubMembershipTotal
    {
        public int NumberOfValsanos { get; set; }
        public int NumberOfParticipants { get; set; }
    }
}
