/*
 * Rewrites custom challenges of retired types, in place, into the generic Custom or CustomAll
 * types, and retags each item with a ChallengeItemType that carries the old matching rule.
 * MigrateChallenge picks one private helper per retired type. Every helper replaces Items with a
 * new list built from the old items and returns true to tell the caller to save. Only the
 * SpecificValsanos path needs the location manager, because it alone rewrites item values as well
 * as types. Items must be non-null for any retired type, since Select on a null list throws
 * ArgumentNullException.
 */
using System;
using System.Linq;
using Valsano.Common;
using Valsano.Core.Managers;

namespace Valsano.Core.Migration
{
    public static class CustomChallengeMigration
    {
        /// <summary>
        /// When we retire challenge types, we migrate them to other types.
        /// Eventually, non-existent challenge types will be removed from the code,
        /// but we can maintain forward migrations here
        /// </summary>
        /// <param name="customChallenge">Custom Challenge object to check</param>
        /// <param name="valsanoLocationManager">Used to resolve event ids to locations</param>
        /// <returns>True if custom challenge was updated and requires saving</returns>
        public static bool MigrateChallenge(CustomChallenge customChallenge, IValsanoLocationManager valsanoLocationManager)
        {
            // Each retired type maps to Custom or CustomAll, with every item
            // retagged to the matching ChallengeItemType. Any other type, including already
            // migrated ones, returns false, so running this twice is harmless.
            switch (customChallenge.Type)
            {
                case CustomChallengeType.SpecificValsanos:
                    return MigrateSpecificValsanos(customChallenge, valsanoLocationManager);
                case CustomChallengeType.StartsWith:
                    return MigrateStartsWith(customChallenge);
                case CustomChallengeType.Contains:
                    return MigrateContains(customChallenge);
                case CustomChallengeType.EventNumbers:
                    return MigrateEventNumbers(customChallenge);
                case CustomChallengeType.FasterThan:
                    return MigrateFasterThan(customChallenge);
                case CustomChallengeType.ExactTimes:
                    return MigrateExactTimes(customChallenge);
                case CustomChallengeType.Dates:
                    return MigrateDates(customChallenge);
                case CustomChallengeType.ValsanoPerRegion:
                    return MigrateValsanoPerRegion(customChallenge);
                case CustomChallengeType.SpecificValsanosStartsWith:
                    return MigrateSpecificValsanosStartsWith(customChallenge);
                case CustomChallengeType.SpecificValsanosContains:
                    return MigrateSpecificValsanosContains(customChallenge);
                case CustomChallengeType.Regions:
                    return MigrateRegions(customChallenge);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Item values are looked up as event ids, and items whose lookup returns null are dropped
        /// before any retagging. Each kept item gets NameEquals, with its value replaced by that
        /// location's ShortName. Example: items whose values resolve to one known event and one
        /// unknown event leave a single NameEquals item holding the known event's short name.
        /// GetLocation runs twice per kept item, once in the filter and once in the projection.
        /// </summary>
        private static bool MigrateSpecificValsanos(CustomChallenge customChallenge, IValsanoLocationManager valsanoLocationManager)
        {
            customChallenge.Type = CustomChallengeType.Custom;
            customChallenge.Items = customChallenge.Items
                .Where(x => valsanoLocationManager.GetLocation(x.Value) != null)
                .Select(x =>
            {
                x.Type = ChallengeItemType.NameEquals;
                x.Value = valsanoLocationManager.GetLocation(x.Value).ShortName;
                return x;
            }).ToList();
            // Returns true even when every item was dropped, which leaves an empty item list.
            return true;
        }

        /// <summary>
        /// Keeps each item's value as written and changes only its type, so a former StartsWith
        /// prefix becomes a NameStartsWith prefix on a Custom challenge. The other single-event
        /// helpers below follow the same shape.
        /// </summary>
        private static bool MigrateStartsWith(CustomChallenge customChallenge)
        {
            customChallenge.Type = CustomChallengeType.Custom;
            customChallenge.Items = customChallenge.Items.Select(x =>
            {
                x.Type = ChallengeItemType.NameStartsWith;
                return x;
            }).ToList();
            return true;
        }

        /// <summary>
        /// Values stay as written and are now matched as substrings of the event name.
        /// </summary>
        private static bool MigrateContains(CustomChallenge customChallenge)
        {
            customChallenge.Type = CustomChallengeType.Custom;
            customChallenge.Items = customChallenge.Items.Select(x =>
            {
                x.Type = ChallengeItemType.NameContains;
                return x;
            }).ToList();
            return true;
        }

        /// <summary>
        /// Values stay as written and are now compared against event numbers.
        /// </summary>
        private static bool MigrateEventNumbers(CustomChallenge customChallenge)
        {
            customChallenge.Type = CustomChallengeType.Custom;
            customChallenge.Items = customChallenge.Items.Select(x =>
            {
                x.Type = ChallengeItemType.EventNumberEquals;
                return x;
            }).ToList();
            return true;
        }

        /// <summary>
        /// Values stay as written and now act as time thresholds to beat.
        /// </summary>
        private static bool MigrateFasterThan(CustomChallenge customChallenge)
        {
            customChallenge.Type = CustomChallengeType.Custom;
            customChallenge.Items = customChallenge.Items.Select(x =>
            {
                x.Type = ChallengeItemType.TimeFasterThan;
                return x;
            }).ToList();
            return true;
        }

        /// <summary>
        /// Values stay as written and are now matched as exact times.
        /// </summary>
        private static bool MigrateExactTimes(CustomChallenge customChallenge)
        {
            customChallenge.Type = CustomChallengeType.Custom;
            customChallenge.Items = customChallenge.Items.Select(x =>
            {
                x.Type = ChallengeItemType.TimeEquals;
                return x;
            }).ToList();
            return true;
        }

        /// <summary>
        /// Values stay as written and are now matched as exact dates.
        /// </summary>
        private static bool MigrateDates(CustomChallenge customChallenge)
        {
            customChallenge.Type = CustomChallengeType.Custom;
            customChallenge.Items = customChallenge.Items.Select(x =>
            {
                x.Type = ChallengeItemType.DateEquals;
                return x;
            }).ToList();
            return true;
        }

        /// <summary>
        /// Produces the same InRegion items as MigrateRegions, but lands on Custom instead of
        /// CustomAll.
        /// </summary>
        private static bool MigrateValsanoPerRegion(CustomChallenge customChallenge)
        {
            customChallenge.Type = CustomChallengeType.Custom;
            customChallenge.Items = customChallenge.Items.Select(x =>
            {
                x.Type = ChallengeItemType.InRegion;
                return x;
            }).ToList();
            return true;
        }

        private static bool MigrateSpecificValsanosStartsWith(CustomChallenge customChallenge)
        {
            // Multi-event variants move to CustomAll rather than Custom, keeping
            // their grouping and retagging only the item type.
            customChallenge.Type = CustomChallengeType.CustomAll;
            customChallenge.Items = customChallenge.Items.Select(x =>
            {
                x.Type = ChallengeItemType.NameStartsWith;
                return x;
            }).ToList();
            return true;
        }

        /// <summary>
        /// Makes the same CustomAll move as the StartsWith variant, but matches substrings through
        /// NameContains.
        /// </summary>
        private static bool MigrateSpecificValsanosContains(CustomChallenge customChallenge)
        {
            customChallenge.Type = CustomChallengeType.CustomAll;
            customChallenge.Items = customChallenge.Items.Select(x =>
            {
                x.Type = ChallengeItemType.NameContains;
                return x;
            }).ToList();
            return true;
        }

        /// <summary>
        /// The region variant maps to InRegion items under CustomAll.
        /// </summary>
        private static bool MigrateRegions(CustomChallenge customChallenge)
        {
            customChallenge.Type = CustomChallengeType.CustomAll;
            customChallenge.Items = customChallenge.Items.Select(x =>
            {
                x.Type = ChallengeItemType.InRegion;
                return x;
            }).ToList();
            return true;
        }
    }
}
