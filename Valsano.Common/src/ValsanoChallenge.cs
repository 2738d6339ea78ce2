/*
 * Challenge made of items, with settings, sync and privacy details and progress figures. Assigning
 * Items recalculates CompletedItemsCount, PercentageComplete, TimesCompleted and Progress, which
 * have private setters, so they only change through that assignment. Changing items inside the
 * list afterwards does not update them until Items is assigned again. The remaining members are
 * display values derived from the stored fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Valsano.Common
{
    public class ValsanoChallenge
    {
        public ValsanoChallenge()
        {
            this.RegionFilters = new List<string>();
        }

        /// <summary>
        /// Read through Items; writes go through its setter so progress stays in step.
        /// </summary>
        private List<ValsanoChallengeItem> _items;
        public List<ValsanoChallengeItem> Items
        {
            get => this._items;
            set
            {
                this._items = value;
                this.CalculatePercentageComplete();
            }
        }

        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public DateTime CompletionDate { get; set; }
        public bool CompletionDateUnavailable { get; set; }
        public bool IsEnabled { get; set; }
        public List<string> RegionFilters { get; set; }
        public bool IsCustom { get; set; }
        public bool IsSubscribed { get; set; }
        public PrivacyMode Privacy { get; set; }
        public DateTime LastSyncDate { get; set; }
        public bool CanRepeat { get; set; }
        public string Progress { get; private set; }
        public double PercentageComplete { get; private set; }
        public int TimesCompleted { get; private set; }
        public double CompletedItemsCount { get; private set; }

        /// <summary>
        /// Maps 0-100 onto 0-1, e.g. 75 gives 0.75.
        /// </summary>
        public double PercentageCompleteFractional => this.PercentageComplete / 100;
        /// <summary>
        /// e.g. 100 with TimesCompleted 3 gives "100% (x3)"; the count is only shown when above 1.
        /// </summary>
        public string FormattedPercentageComplete => $"{Math.Round(this.PercentageComplete)}%{(this.TimesCompleted > 1 ? $" (x{this.TimesCompleted})" : string.Empty)}";
        public EventType EventType => EventType.Challenge;
        public string EventTypeName => "achievement";
        public string FormattedDate => DateParser.ToDateAgo(this.CompletionDate, "dd MMMM yyyy");
        /// <summary>
        /// Custom and not subscribed means the challenge belongs to the current user.
        /// </summary>
        public bool IsOwned => this.IsCustom && !this.IsSubscribed;
        /// <summary>
        /// DateTime.MinValue marks a challenge that has never synced.
        /// </summary>
        public bool ShowNotSyncedWarning => this.IsOwned && this.LastSyncDate == DateTime.MinValue;
        public string PrivacyText => this.Privacy == PrivacyMode.Public ? "public" : "private";

        private void CalculatePercentageComplete()
        {
            // A null item list is treated as empty.
            var totalItems = this._items?.Count ?? 0;
            this.CompletedItemsCount = this._items?.Count(x => x.IsComplete) ?? 0;

            // Only when every item is complete; the smallest ItemCount is the number of full
            // rounds, e.g. counts 3, 2 and 4 give 2.
            if (this.CompletedItemsCount > 0 && this.CompletedItemsCount == this._items.Count)
            {
                this.TimesCompleted = this._items.Min(x => x.ItemCount);
            }

            // CompletedItemsCount is a double, so the division keeps fractions: 3 of 4 gives 75.
            // An empty or null list counts as 100 percent.
            this.PercentageComplete = totalItems == 0 ? 100 : this.CompletedItemsCount / totalItems * 100;
            // e.g. "3 of 4 | 75%", with " (x2)" appended when completed twice.
            this.Progress = $"{this.CompletedItemsCount} of {totalItems} | {Math.Round(this.PercentageComplete)}%{(this.TimesCompleted > 1 ? $" (x{this.TimesCompleted})" : string.Empty)}";
        }
    }
}
