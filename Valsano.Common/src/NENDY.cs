/*
 * Nearby event entry with its location, distance, rank, run number and visited or planned flags.
 */
namespace Valsano.Common
{
    public class NENDY
    {
        public ValsanoLocation Location { get; set; }
        public double Distance { get; set; }
        public string FormattedDistance { get; set; }
        public int Rank { get; set; }
        public int RunNumber { get; set; }
        public bool HasVisited { get; set; }
        public bool IsPlanned { get; set; }

        /// <summary>
        /// Joins FormattedDistance and RunNumber, so a run number of 12 ends the text with "| Event
        /// 12".
        /// </summary>
        public string Meta => $"{this.FormattedDistance} | Event {this.RunNumber}";
    }
}
