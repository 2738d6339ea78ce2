/*
 * Presents a run summary or a volunteer summary through one set of properties, and each getter
 * picks its source by EventType. Each factory method sets only one summary, so the getters rely on
 * EventType matching the summary that was supplied. Run-only values, time and position, fall back
 * to sentinels for non-run events.
 */
using System;
using Valsano.Common;
namespace Valsano.Core.Models
{
    public class ChallengeEvent
    {
        public ValsanonerRecentSummary ValsanoSummary { get; set; }
        public VolunteerSummary VolunteerSummary { get; set; }
        public EventType EventType { get; set; }

        public string EventName
        {
            get
            {
                // Runs and junior runs read from ValsanoSummary; every other event type falls
                // through to VolunteerSummary, which must then be non-null.
                if (IsRun)
                {
                    return ValsanoSummary.Name;
                }
                return VolunteerSummary.EventName;
            }
        }

        public string EventShortName {
            get
            {
                if (IsRun)
                {
                    return ValsanoSummary.ShortName;
                }
                return VolunteerSummary.EventShortName;
            }
        }
        public DateTime EventDate {
            get
            {
                if (IsRun)
                {
                    return ValsanoSummary.Date;
                }
                return VolunteerSummary.Date;
            }
        }
        public int RunNumber
        {
            get
            {
                if (IsRun)
                {
                    return ValsanoSummary.RunNumber;
                }
                return VolunteerSummary.RunNumber;
            }
        }

        public TimeSpan Time {
            get
            {
                if (IsRun)
                {
                    return ValsanoSummary.Time;
                }
                // TimeSpan.MaxValue stands for no time, which places non-runs after every real
                // time in an ascending sort.
                return TimeSpan.MaxValue;
            }
        }

        public int OverallPosition
        {
            get
            {
                if (IsRun)
                {
                    return ValsanoSummary.OverallPosition;
                }
                // 0 marks that a non-run event has no finishing position.
                return 0;
            }
        }

        private bool IsRun => EventType == EventType.Valsano || EventType == EventType.JuniorValsano;


        /// <summary>
        /// Event types that are neither runs nor Volunteer drop the achievement without error,
        /// while the getters read VolunteerSummary for them.
        /// </summary>
        public void AddAchievement(Achievement achievement)
        {
            if (IsRun)
            {
                ValsanoSummary.Achievements.Add(achievement);
            }
            else if (EventType == EventType.Volunteer)
            {
                VolunteerSummary.Achievements.Add(achievement);
            }
        }

        /// <summary>
        /// The summary's own EventType is copied, and it must be Valsano or JuniorValsano, or the
        /// getters will read the null VolunteerSummary.
        /// </summary>
        public static ChallengeEvent FromValsano(ValsanonerRecentSummary valsano)
        {
            return new ChallengeEvent { EventType = valsano.EventType, ValsanoSummary = valsano };
        }

        public static ChallengeEvent FromVolunteer(VolunteerSummary volunteer)
        {
            return new ChallengeEvent { EventType = volunteer.EventType, VolunteerSummary = volunteer };
        }
    }
}
