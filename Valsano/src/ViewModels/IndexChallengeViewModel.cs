/*
 * Builds the ranked list for a P Index or V Index detail screen. The caller must set IndexType,
 * Index and Valsanoner before activation, because OnActivateAsync reads all three. For P Index it
 * counts distinct event visits per event; for V Index it sums volunteer times per role. Each
 * result is sorted by total, and the first Index rows are marked as counting. The same pass stores
 * the help text that HelpCommand later shows.
 */
using Caliburn.Micro;
using Microsoft.Maui.Graphics;
using Valsano.Common;
using Valsano.Core.Framework;
using Valsano.Core.Managers;
using Valsano.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Valsano.ViewModels
{
    public class IndexChallengeViewModel : Screen
    {
        /// <summary>
        /// IndexType is compared only against PIndex; any other value, including VIndex or null,
        /// takes the volunteer-role branch.
        /// </summary>
        public const string PIndex = "P Index";
        public const string VIndex = "V Index";
        private string _description;
        private List<IndexChallengeItem> _items;
        private IndexChallengeItem _selecteditem;
        private bool _noItems;
        private string _helpText;
        private readonly IDialogProvider _dialogProvider;
        private readonly IValsanoSettingsManager _settingsManager;

        public string Description
        {
            get { return _description; }
            set
            {
                _description = value;
                NotifyOfPropertyChange(() => Description);
            }
        }
        public List<IndexChallengeItem> Items
        {
            get { return _items; }
            set
            {
                _items = value;
                NotifyOfPropertyChange(() => Items);
            }
        }

        public IndexChallengeItem SelectedItem
        {
            get { return _selecteditem; }
            set
            {
                _selecteditem = value;
                NotifyOfPropertyChange(() => SelectedItem);
            }
        }
        public bool NoItems
        {
            get { return _noItems; }
            set
            {
                _noItems = value;
                NotifyOfPropertyChange(() => NoItems);
            }
        }
        public ICommand HelpCommand { get; private set; }
        /// <summary>
        /// The index value as supplied by the caller, not computed here; it sets how many top rows
        /// are highlighted and the target used for Difference.
        /// </summary>
        public int Index { get; set; }
        public ValsanonerDetailed Valsanoner { get; set; }
        public string IndexType { get; set; }

        public IndexChallengeViewModel(
            IDialogProvider dialogProvider,
            IValsanoSettingsManager settingsManager)
        {
            _dialogProvider = dialogProvider;
            _settingsManager = settingsManager;
            // _helpText is read when the command runs, so the alert shows whatever the last
            // activation stored; before any activation it is null.
            this.HelpCommand = new Microsoft.Maui.Controls.Command(async () => await _dialogProvider.ShowAlert(IndexType, this._helpText, "Ok"));
        }
        protected override Task OnActivateAsync(System.Threading.CancellationToken cancellationToken)
        {
            this.DisplayName = IndexType;
            this.Description = $"Your {IndexType} is {Index}";

            if (IndexType == PIndex)
            {
                // Run dates and volunteer dates are merged as (event short name, date) pairs, each
                // filtered by the challenge settings. DistinctBy then collapses equal pairs, so
                // running and volunteering at the same event on the same day counts as one visit.
                // Volunteer rows whose short name is the literal "UNSET" are dropped.
                this.Items = this.Valsanoner.AllValsanos
                    .Where(x => _settingsManager.Settings.ChallengeSettings.IncludeJuniorValsanos || x.EventType != EventType.JuniorValsano)
                    .Select(x => new { Key = x.ShortName, Value = x.Date })
                    .Concat(this.Valsanoner.VolunteerSummariesDetailed
                        .Where(x =>
                            ((!x.IsJunior && _settingsManager.Settings.ChallengeSettings.Include5kVolunteering) ||
                            (x.IsJunior && _settingsManager.Settings.ChallengeSettings.IncludeJuniorVolunteering)) &&
                            x.EventShortName != "UNSET")
                        .Select(x => new { Key = x.EventShortName, Value = x.Date }))
                    .DistinctBy(x => new { x.Key, x.Value })
                    .GroupBy(x => x.Key)
                    .Select(x => new IndexChallengeItem
                    {
                        Name = x.Key,
                        Total = x.Count()
                    })
                    .OrderByDescending(x => x.Total)
                    .Select((x, index) =>
                    {
                        // Example with Index 3: rows 0 to 2 turn light green with Difference -1. A
                        // row at position 3 with Total 2 gets Difference 3 - 2 + 1 = 2, the visits
                        // still needed to reach Index + 1.
                        x.BackgroundColour = index < this.Index ? Colors.LightGreen : Colors.Transparent;
                        x.Difference = index < this.Index ? -1 : this.Index - x.Total + 1;
                        return x;
                    })
                    .ToList();

                this._helpText = "The number of valsanos that you have attended p times. e.g. if you have attended 3 different valsanos at least 3 times each, then your p index will be 3. This calculation respects your challenge settings. Green shows events that are currently counting towards your p index";
            }
            else
            {
                // Unlike the P branch, this branch consults no challenge settings and no dates; it
                // sums Times across all summaries that share a Role.
                this.Items = this.Valsanoner.VolunteerSummaries
                    .GroupBy(x => x.Role)
                    .Select(x => new IndexChallengeItem
                    {
                        Name = x.Key,
                        Total = x.Sum(y => y.Times),
                    })
                    .OrderByDescending(x => x.Total)
                    .Select((x, index) =>
                    {
                        // Uses the same highlight and Difference rule as the P branch, with Total
                        // counting volunteer times instead of visits.
                        x.BackgroundColour = index < this.Index ? Colors.LightGreen : Colors.Transparent;
                        x.Difference = index < this.Index ? -1 : this.Index - x.Total + 1;
                        return x;
                    })
                    .ToList();

                this._helpText = "The number of volunteer roles that you have performed v times. e.g. if you have performed 3 different volunteer roles at least 3 times each, then your v index will be 3. Green shows roles that are currently counting towards your v index";
            }

            // Set after either branch; an empty list makes NoItems true.
            this.NoItems = !this.Items.Any();
            return base.OnActivateAsync(cancellationToken);
        }
        public void SelectedItemChanged()
        {
            // With no selection the call does nothing; otherwise the selection is cleared at once,
            // so tapping a row never leaves it selected.
            if(this.SelectedItem == null) return;
            this.SelectedItem = null;
        }
    }
}
