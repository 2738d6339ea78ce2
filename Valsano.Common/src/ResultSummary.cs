/*
 * One person's result at one event: overall and gender placings, date, time, age grade and age
 * category, assisted and first-timer flags, plus the event-wide athlete and volunteer totals.
 * Series tells an adult event from a junior one.
 */
using System;

namespace Valsano.Common
{
    public class ResultSummary
    {
        public int EventId { get; set; }
        public Series Series { get; set; }
        public int RunNumber { get; set; }
        public int Position { get; set; }
        public int GenderPosition { get; set; }
        public DateTime Date { get; set; }
        public TimeSpan Time { get; set; }
        public float AgeGrade { get; set; }
        public string AgeCategory { get; set; }
        public bool IsAssisted { get; set; }
        public bool IsFirstTimer { get; set; }
        public int TotalAthletes { get; set; }
        public int TotalVolunteers { get; set; }
    }
}
