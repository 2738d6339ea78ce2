/*
 * Gathers a name, a home event id, a volunteer credit count, run results, volunteer records and
 * volunteer roles into one response.
 */
using System.Collections.Generic;
using Valsano.Common;

namespace Valsano.Core.Models.Responses
{
    public class GetActivitiesResponse
    {
        public string Name { get; set; }
        public int HomeEventId { get; set; }
        public int VolunteerCredits { get; set; }
        public List<ResultSummary> Runs { get; set; }
        public List<VolunteerSummary> Volunteers { get; set; }
        public List<VolunteerRole> VolunteerRoles { get; set; }

        /// <summary>
        /// All three lists start empty, so a response with no runs, volunteering or roles reads as
        /// empty lists rather than null.
        /// </summary>
        public GetActivitiesResponse()
        {
            Runs = new List<ResultSummary>();
            Volunteers = new List<VolunteerSummary>();
            VolunteerRoles = new List<VolunteerRole>();
        }
    }
}
