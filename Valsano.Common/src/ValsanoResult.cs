/*
 * One row of an event result, for a runner or a volunteer. The Formatted* properties and
 * HasAgeGrade derive display values on each read, and volunteer rows show "-" for position and
 * "Volunteer" for time. MilestoneImageUris stays null until SetMilstoneImageUris runs, which fills
 * it from ValsanoClubsCalculator using TotalRuns and TotalVolunteers together with EventType and
 * ResultType.
 */
using System;
using System.Collections.Generic;

namespace Valsano.Common
{
    public class ValsanoResult
    {
        public int Position { get; set; }

        public string FormattedPosition { get => ResultType == ValsanoResultType.Volunteer ? "-" : Position.ToString(); }

        public string Name { get; set; }

        public string Barcode { get; set; }

        public TimeSpan Time { get; set; }

        /// <summary>
        /// Uses the float's default formatting, so 65.5 gives "65.5%".
        /// </summary>
        public string FormattedAgeGrade { get => $"{AgeGrade}%"; }

        public float AgeGrade { get; set; }

        public string AgeCategory { get; set; }

        public string Gender { get; set; }

        public int GenderPosition { get; set; }

        public string Club { get; set; }

        public string Notes { get; set; }

        public int TotalRuns { get; set; }

        public int TotalVolunteers { get; set; }

        public bool IsPB { get; set; }

        public bool IsFirstTimer { get; set; }

        public TimeSpan PB { get; set; }

        public string FormattedDate { get => DateParser.ToDateAgo(Date, "dd MMMM yyyy"); }

        public EventType EventType { get; set; }

        public ValsanoResultType ResultType { get; set; }

        public DateTime Date { get; set; }

        /// <summary>
        /// TimeSpan.MaxValue marks a missing time and gives an empty string; otherwise 21:35 gives
        /// "21m 35s".
        /// </summary>
        public string FormattedTime { get => ResultType == ValsanoResultType.Volunteer ? "Volunteer" : (Time == TimeSpan.MaxValue ? string.Empty : TimeParser.FormatTime(Time)); }

        public bool IsAssisted { get; set; }

        public string BackgroundColour { get; set; }

        public List<string> MilestoneImageUris { get; set; }

        /// <summary>
        /// An age grade of exactly zero counts as none.
        /// </summary>
        public bool HasAgeGrade { get => AgeGrade != 0; }

        public void SetMilstoneImageUris()
        {
            // The list is replaced on each call, so repeated calls do not duplicate entries.
            MilestoneImageUris = new List<string>();

            // Any event type other than Valsano takes the junior club image path.
            var imageUrl = EventType == EventType.Valsano ?
                ValsanoClubsCalculator.GetValsanoClubRunImage(TotalRuns, ResultType == ValsanoResultType.JuniorAthlete)?.Source :
                ValsanoClubsCalculator.GetValsanoJuniorClubRunImage(TotalRuns)?.Source;

            // A null result or a null Source adds nothing, so the list ends with zero, one or two
            // URIs, with the run image first.
            if (imageUrl != null)
            {
                MilestoneImageUris.Add(imageUrl);
            }

            // The volunteer image comes from the same calculator for every event type, with the
            // junior flag taken from ResultType.
            imageUrl = ValsanoClubsCalculator.GetValsanoClubVolunteerImage(TotalVolunteers, ResultType == ValsanoResultType.JuniorAthlete)?.Source;

            if (imageUrl != null)
            {
                MilestoneImageUris.Add(imageUrl);
            }
        }
    }
}
