/*
 * An event location with its status, type, region, cancellations and stats, plus derived display
 * values. HasCancellation and CancellationType look only at cancellations dated today or later.
 * CancellationType compares one of them with the computed next event date to tell this week's
 * cancellation from a later one. NextEvent finds the coming Saturday, or an earlier special event,
 * for Valsano-type locations and the coming Sunday for other types. GetFlagSrc picks a
 * region-specific flag for two country ids and otherwise uses the country's flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Valsano.Common
{
    public class ValsanoLocation
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string ShortName { get; set; }
        public Position Position { get; set; }
        public LocationStatus Status { get; set; }
        public EventType ValsanoType { get; set; }
        public IList<LocationTag> Tags { get; set; }
        public ValsanoRegion SubRegion { get; set; }
        public ValsanoCountry ValsanoCountry { get; set; }
        public IList<ValsanoCancellation> Cancellations { get; set; }
        public ValsanoEventStats Stats { get; set; }

        /// <summary>
        /// Any status other than Live counts as unavailable.
        /// </summary>
        public bool Unavailable { get => Status != LocationStatus.Live; }
        public CancellationType CancellationType { get => CalculateCancellationType(); }
        /// <summary>
        /// Defunct locations never report a cancellation. Other locations do if any cancellation
        /// falls today or later, comparing calendar dates only.
        /// </summary>
        public bool HasCancellation { get => Status == LocationStatus.Defunct ? false : Cancellations.Any(x => x.Date.Date >= DateTime.Now.Date); }
        public string FlagSrc { get => GetFlagSrc(); }
        public bool HasPosition
        {
            get
            {
                // A zero on either coordinate counts as having no position. Position must be set
                // before this is read.
                return Position.Latitude != 0 && Position.Longitude != 0;
            }
        }

        public ValsanoLocation()
        {
            Tags = new List<LocationTag>();
            Cancellations = new List<ValsanoCancellation>();
            Stats = new ValsanoEventStats();
        }

        private CancellationType CalculateCancellationType()
        {
            // Takes the first matching cancellation in list order, which is not always the
            // earliest date.
            ValsanoCancellation cancellation = Cancellations.FirstOrDefault(x => x.Date.Date >= DateTime.Now.Date);
            if (cancellation == null)
            {
                return CancellationType.None;
            }
            else if (NextEvent().Date == cancellation.Date)
            {
                return CancellationType.ThisWeek;
            }
            else
            {
                return CancellationType.Future;
            }
        }

        private DateTime NextEvent()
        {
            DateTime now = DateTime.Now.Date;
            DateTime current = now.Date;

            switch (ValsanoType)
            {
                case EventType.Valsano:
                    // If today is Saturday the loop does not run and today is the next event. On a
                    // Wednesday the loop moves three days ahead.
                    while (current.DayOfWeek != DayOfWeek.Saturday)
                    {
                        current = current.AddDays(1);
                    }

                    // Uses the first special event dated from today up to before that Saturday.
                    SpecialEvent specialEvent = Stats.SpecialEvents.FirstOrDefault(x => x.Date.Date >= now && x.Date.Date < current.Date);
                    // A special event found before that Saturday replaces the Saturday as the next
                    // event.
                    return specialEvent == null ? current.Date : specialEvent.Date.Date;
                default:
                    // Every non-Valsano type uses the coming Sunday, or today if it is Sunday, and
                    // ignores special events.
                    while (current.DayOfWeek != DayOfWeek.Sunday)
                    {
                        current = current.AddDays(1);
                    }

                    return current.Date;
            }
        }

        /// <summary>
        /// Sub-region ids that get the flag_gbr_eng.png image.
        /// </summary>
        private static readonly int[] _englandRegions = new[]
        {
            8, 9, 10, 11, 13, 14, 16, 17, 18
        };

        /// <summary>
        /// Region flags are checked only when SubRegion is set, and ValsanoCountry must be
        /// non-null. Inside sub-region 88 the choice depends on the location's own Id. An Id that
        /// matches none there falls through to the country flag.
        /// </summary>
        private string GetFlagSrc()
        {
            if (ValsanoCountry.Id == 97 && SubRegion != null)
            {
                if (_englandRegions.Contains(SubRegion.Id))
                {
                    return "flag_gbr_eng.png";
                }
                else if (SubRegion.Id == 7)
                {
                    return "flag_gbr_sct.png";
                }
                else if (SubRegion.Id == 12)
                {
                    return "flag_gbr_wls.png";
                }
                else if (SubRegion.Id == 15)
                {
                    return "flag_gbr_nir.png";
                }
                else if (SubRegion.Id == 86)
                {
                    return "flag_flk.png";
                }
                else if (SubRegion.Id == 88)
                {
                    if (Id == 250)
                    {
                        return "flag_imn.png";
                    }
                    else if (Id == 1439)
                    {
                        return "flag_ggy.png";
                    }
                    else if (Id == 1312 || Id == 2411)
                    {
                        return "flag_jey.png";
                    }
                }
            }
            else if (ValsanoCountry.Id == 85 && SubRegion != null)
            {
                if (SubRegion.Id == 65)
                {
                    return "flag_nam.png";
                }
                else if (SubRegion.Id == 67)
                {
                    return "flag_swz.png";
                }
            }

            // Used when no special case matched.
            return ValsanoCountry.FlagSrc;
        }
    }
}
