/*
 * Gives the athlete's barcode and name and the user id for joining a league.
 */
namespace Valsano.Core.Models.Requests
{
    public class JoinLeagueRequest
    {
        public string AthleteBarcode { get; set; }
        public string AthleteName { get; set; }
        public string UserId { get; set; }
    }
}
