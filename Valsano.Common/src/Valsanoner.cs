using System.Collections.Generic;

namespace Valsano.Common
{
    /// <summary>
    /// A Valsanoner.
    /// </summary>
    public class Valsanoner
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Valsanoner" /> class.
        /// </summary>
        public Valsanoner()
        {
            // Every list starts empty so a runner with no history can be counted or looped over
            // without null checks.
            this.RecentValsanos = new List<ValsanonerRecentSummary>();
            // The lists are separate instances, so adding to one summary list never changes
            // another.
            this.EventSummaries = new List<ValsanonerEventSummary>();
            // The IList setters can still replace these lists, including with null, so readers
            // should not assume non-null after assignment.
            this.VolunteerSummaries = new List<ValsanonerVolunteerSummary>();
            this.FreedomRunSummaries = new List<FreedomRunSummary>();
            // Keep this in step with the property list: any new summary list added later needs the
            // same empty start here.
            this.NotValsanoSummaries = new List<NotValsanoSummary>();
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the volunteer credits.
        /// </summary>
        /// <value>
        /// The volunteer credits.
        /// </value>
        public int VolunteerCredits { get; set; }

        /// <summary>
        /// Gets or sets the recent valsanos.
        /// </summary>
        /// <value>
        /// The recent valsanos.
        /// </value>
        public IList<ValsanonerRecentSummary> RecentValsanos { get; set; }

        /// <summary>
        /// Gets or sets the event summaries.
        /// </summary>
        /// <value>
        /// The event summaries.
        /// </value>
        public IList<ValsanonerEventSummary> EventSummaries { get; set; }

        /// <summary>
        /// Gets or sets the volunteer summaries.
        /// </summary>
        /// <value>
        /// The volunteer summaries.
        /// </value>
        public IList<ValsanonerVolunteerSummary> VolunteerSummaries { get; set; }

        /// <summary>
        /// Gets or sets the freedom run summaries.
        /// </summary>
        /// <value>
        /// The freedom run summaries.
        /// </value>
        public IList<FreedomRunSummary> FreedomRunSummaries { get; set; }

        /// <summary>
        /// Gets or sets the not valsano summaries.
        /// </summary>
        /// <value>
        /// The not valsano summaries.
        /// </value>
        public IList<NotValsanoSummary> NotValsanoSummaries { get; set; }
    }
}
