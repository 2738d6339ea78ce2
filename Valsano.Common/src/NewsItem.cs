/*
 * News entry with title, summary, link, creation time and id.
 */
using System;

namespace Valsano.Common
{
    public class NewsItem
    {
        public string Title { get; set; }

        public string Summary { get; set; }

        public string Url { get; set; }

        public DateTime CreatedDate { get; set; }

        public string NewsItemId { get; set; }

        /// <summary>
        /// Relative date and time, with "dd MMMM yyyy" passed as the format.
        /// </summary>
        public string FormattedDate => DateParser.ToDateAndTimeAgo(this.CreatedDate, "dd MMMM yyyy");

    }
}
