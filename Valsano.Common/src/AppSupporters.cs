/*
 * Holds a list of supporters with two refresh stamps: the last refresh and the last attempt.
 */
namespace Valsano.Common
{
    public class AppSupporter
    {
        public string Name { get; set; }
        public string Id { get; set; }
    }

    public class AppSupporters
    {
        public DateTime LastRefreshDate { get; set; }
        public DateTime LastRefreshAttemptDate { get; set; }

        public List<AppSupporter> Supporters { get; set; }

        /// <summary>
        /// Starts with an empty list, so Supporters is not null on a new instance.
        /// </summary>
        public AppSupporters()
        {
            Supporters = new List<AppSupporter>();
        }
    }
}
