/*
 * Holds the fields for creating a league: name, description, athlete barcode and name, user id,
 * length in weeks, visibility and start date.
 */
using System;

namespace Valsano.Core.Models.Requests
{
    public class CreateLeagueRequest
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string AthleteBarcode { get; set; }
        public string AthleteName { get; set; }
        public string UserId { get; set; }
        public int TotalWeeks { get; set; }
        public bool IsPublic { get; set; }
        public DateTime StartDate { get; set; }
    }
}
