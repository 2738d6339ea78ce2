/*
 * Holds one planner entry for a date: the persisted fields (date, event number, status, notes,
 * custom tags) plus runtime display data marked JsonIgnore so Newtonsoft.Json skips it. Notes and
 * Tags raise PropertyChanged, including for the dependent HasNotes and DisplayTags, so bound views
 * refresh. AddCoreTags derives status tags from Status, IsCancelled, SpecialEventName and
 * EventDate into a private list. DisplayTags merges that list ahead of the custom Tags. Reset
 * returns an entry to the empty state and clears both tag lists.
 */
using Newtonsoft.Json;
using Valsano.Common.Extensions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Valsano.Common
{
    public class EventPlannerItem : INotifyPropertyChanged
    {
        public EventPlannerItem()
        {
            // Both lists start non-null because DisplayTags reads their Count without null checks.
            this._coreTags = new List<PlannerTag>();
            this.Tags = new List<PlannerTag>();
        }

        private string _notes;
        private List<PlannerTag> _tags;
        /// <summary>
        /// Only AddCoreTags fills this list and only Reset replaces it; being a private field, it
        /// is not serialized.
        /// </summary>
        private List<PlannerTag> _coreTags;

        public event PropertyChangedEventHandler PropertyChanged;

        public DateTimeOffset Date { get; set; }
        public int EventNumber { get; set; }
        public PlannerItemStatus Status { get; set; }
        public DateTime UpdatedDate { get; set; }

        public string Notes
        { 
            get => this._notes;
            set
            {
                this._notes = value;
                this.OnPropertyChanged();
                // HasNotes is computed from Notes, so its listeners need their own notification.
                this.OnPropertyChanged(nameof(this.HasNotes));
            }
        }

        public List<PlannerTag> Tags
        {
            get => this._tags;
            set
            {
                this._tags = value;
                this.OnPropertyChanged();
                this.OnPropertyChanged(nameof(Tags));
                // DisplayTags depends on Tags, so views showing the merged list refresh too.
                this.OnPropertyChanged(nameof(DisplayTags));
            }
        }

        [JsonIgnore]
        public string EventShortName { get; set; }
        [JsonIgnore]
        public int RunNumber { get; set; }
        [JsonIgnore]
        public bool IsCancelled { get; set; }
        [JsonIgnore]
        public string SpecialEventName { get; set; }
        [JsonIgnore]
        public bool ShowEventNumberWarning { get; set; }
        [JsonIgnore]
        public EventDate EventDate { get; set; }
        /// <summary>
        /// Appends the special event name in brackets when one is set, otherwise shows just the
        /// weekend-relative date.
        /// </summary>
        [JsonIgnore]
        public string FormattedDate => $"{DateParser.ToDateRelativeToWeekend(this.Date.Date)}{(!string.IsNullOrWhiteSpace(this.SpecialEventName) ? $" ({this.SpecialEventName})" : string.Empty)}";
        /// <summary>
        /// Zero means the run number is not known.
        /// </summary>
        [JsonIgnore]
        public string FormattedRunNumber => this.RunNumber != 0 ? this.RunNumber.ToString() : "Not available";
        [JsonIgnore]
        public bool EventPlanned => this.Status == PlannerItemStatus.Planned;
        [JsonIgnore]
        public bool IsNotAttending => this.Status == PlannerItemStatus.NotAttending;
        /// <summary>
        /// True for either answered status; any other status counts as not filled.
        /// </summary>
        [JsonIgnore]
        public bool IsFilled => this.EventPlanned || this.IsNotAttending;
        [JsonIgnore]
        public bool HasNotes => !string.IsNullOrWhiteSpace(this.Notes);
        [JsonIgnore]
        public bool IsSpecialEvent => !string.IsNullOrWhiteSpace(this.SpecialEventName);
        [JsonIgnore]
        public List<PlannerTag> DisplayTags
        {
            get
            {
                //Get core tags
                var coreTags = this._coreTags;
                //Get custom tags
                var tags = this.Tags;
                //Create a new list
                var displayTags = new List<PlannerTag>(coreTags.Count + tags.Count);
                //Size the list to hold both sets of tags
                CollectionsMarshal.SetCount(displayTags, coreTags.Count + tags.Count);
                // A new list is built on every read: it is sized to both counts with SetCount,
                // then filled through spans with core tags first and custom tags after, e.g. 2
                // core and 3 custom tags fill indexes 0-1 and 2-4. Callers get a copy, so changing
                // it leaves both source lists alone.
                var span = CollectionsMarshal.AsSpan(displayTags);
                var offset = 0;
                //Copy the core tags first
                var coreSpan = CollectionsMarshal.AsSpan(coreTags);
                coreSpan.CopyTo(span.Slice(offset, coreSpan.Length));
                offset += coreSpan.Length;
                //Copy the custom tags after the core tags
                var tagSpan = CollectionsMarshal.AsSpan(tags);
                tagSpan.CopyTo(span.Slice(offset, tagSpan.Length));
                offset += tagSpan.Length;
                //Return the new list
                return displayTags;
            }
        }

        public void Reset()
        {
            // Date, UpdatedDate, SpecialEventName and EventDate are left as they are; Notes and
            // Tags go through their setters so change notifications fire.
            this.EventNumber = 0;
            this.EventShortName = null;
            this.RunNumber = 0;
            this.IsCancelled = false;
            this.Notes = null;
            this.Status = PlannerItemStatus.Empty;
            this.Tags = new List<PlannerTag>();
            this._coreTags = new List<PlannerTag>();
        }

        /// <summary>
        /// Appends rather than replaces, so calling it twice without Reset adds the tags twice. A
        /// planned entry gets one status tag: cancelled (red) wins over pending (grey), which
        /// applies when EventDate has special events and specialEventStatus is Unknown; otherwise
        /// it is scheduled (green). EventDate is only read when the entry is planned. Any entry
        /// with a special event name also gets an orange special tag, planned or not.
        /// </summary>
        public void AddCoreTags(SpecialEventStatus specialEventStatus)
        {
            if (this.EventPlanned)
            {
                var hasPendingSpecialEvent = this.EventDate.HasSpecialEvents && specialEventStatus == SpecialEventStatus.Unknown;

                this._coreTags.Add(new PlannerTag
                {
                    Label = this.IsCancelled ? "cancelled" : hasPendingSpecialEvent ? "pending" : "scheduled",
                    BackgroundColour = this.IsCancelled ? Color.Red.ToHex() : hasPendingSpecialEvent ? Color.Gray.ToHex() : Color.Green.ToHex()
                });
            }

            if (this.IsSpecialEvent)
            {
                this._coreTags.Add(new PlannerTag
                {
                    Label = "special",
                    BackgroundColour = System.Drawing.Color.Orange.ToHex()
                });
            }
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
