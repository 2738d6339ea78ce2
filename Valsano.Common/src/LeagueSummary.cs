/*
 * Brief league listing with start date and length; EndDate is derived and not serialized.
 */
using Newtonsoft.Json;
using System;

namespace Valsano.Common
{
    public class LeagueSummary
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public DateTime StartDate { get; set; }
        public int TotalGameWeeks { get; set; }

        [JsonIgnore]
        public DateTime EndDate => this.StartDate.AddDays(this.TotalGameWeeks * 7);
    }
}
