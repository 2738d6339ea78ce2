/*
 * Builds a numbered grid of event numbers for a runner's Wilson index screen and handles taps on
 * it. On first activation it merges the runner's runs and volunteer records, filtered by challenge
 * settings, and groups them by run number. It then creates one item for each number from 1 up to
 * at least 100, coloured by whether it is completed and whether it lies in the floating range.
 * Tapping a completed number shows its events in an alert, and tapping an uncompleted one opens
 * the map filtered to that number. Valsanoner, FloatingIndex and FloatingIndexStartNumber must be
 * set before the first activation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Caliburn.Micro;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Valsano.Common;
using Valsano.Core.Framework;
using Valsano.Core.Managers;
using Valsano.Core.Util;
using Valsano.Models;
using Valsano.Themes;
using Colors = Microsoft.Maui.Graphics.Colors;
using WilsonIndexItem = Valsano.Models.WilsonIndexItem;

namespace Valsano.ViewModels
{
    public class WilsonIndexViewModel : Screen
    {
        private List<WilsonIndexItem> _eventNumbers;
        private WilsonIndexItem _selectedEventNumber;
        private bool _isInitialised;

        private readonly IDialogProvider _dialogProvider;
        private readonly INavigator _navigationService;
        private readonly IValsanoSettingsManager _settingsManager;

        public List<WilsonIndexItem> EventNumbers
        {
            get => _eventNumbers;
            set
            {
                _eventNumbers = value;
                NotifyOfPropertyChange(() => EventNumbers);
            }
        }

        public WilsonIndexItem SelectedEventNumber
        {
            get => _selectedEventNumber;
            set
            {
                _selectedEventNumber = value;
                NotifyOfPropertyChange(() => SelectedEventNumber);
            }
        }

        public ICommand HelpCommand { get; private set; }

        public ValsanonerDetailed Valsanoner { get; set; }

        /// <summary>
        /// This is the length of the floating run, and together with FloatingIndexStartNumber it
        /// decides which numbers are highlighted.
        /// </summary>
        public int FloatingIndex { get; set; }

        /// <summary>
        /// This is the first event number of the floating run; for example, start 5 with index 3
        /// marks completed numbers 5, 6 and 7.
        /// </summary>
        public int FloatingIndexStartNumber { get; set; }

        public WilsonIndexViewModel(INavigator navigationService,
            IDialogProvider dialogProvider,
            IValsanoSettingsManager settingsManager)
        {
            _navigationService = navigationService;
            _dialogProvider = dialogProvider;
            _settingsManager = settingsManager;

            DisplayName = "Wilson Index";
            HelpCommand = new Command(async () => await ShowHelp());
        }

        protected override Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // The grid is built once per instance; later activations reuse it, so changes to
            // settings or to Valsanoner after the first activation are not picked up.
            if (!_isInitialised)
            {
                var challengeSettings = _settingsManager.Settings.ChallengeSettings;

                // Runs and volunteer records are projected to the same anonymous shape so they can
                // be concatenated and grouped by RunNumber. Junior runs are dropped unless
                // IncludeJuniorValsanos is set, and each volunteer record is kept only if the
                // setting matching its IsJunior flag is on.
                var eventNumberGrouping = Valsanoner.AllValsanos
                    .Where(x => challengeSettings.IncludeJuniorValsanos || x.EventType != EventType.JuniorValsano)
                    .Select(x => new
                    {
                        x.Date,
                        x.ShortName,
                        x.RunNumber
                    })
                    .Concat(Valsanoner.VolunteerSummariesDetailed.Where(x =>
                            (!x.IsJunior && challengeSettings.Include5kVolunteering) ||
                            (x.IsJunior && challengeSettings.IncludeJuniorVolunteering))
                        .Select(x => new
                        {
                            x.Date,
                            ShortName = x.EventShortName,
                            RunNumber = x.RunNumber
                        })).GroupBy(
                        x => x.RunNumber)
                    .ToList();

                // The grid always covers at least 1 to 100; for example, a highest completed
                // number of 250 gives 1 to 250, and with no records at all it still shows 1 to
                // 100.
                var maxEventNumber = Math.Max(100, eventNumberGrouping.Any()? eventNumberGrouping.Max(x => x.Key): 0);

                // Entries under one number that share a date and event, such as a run and a
                // volunteer record on the same day, collapse into one.
                var completedEventNumbers = eventNumberGrouping.ToDictionary(key => key.Key,
                    value => value.DistinctBy(x => new {x.Date, x.ShortName})
                        .ToList());

                EventNumbers = Enumerable.Range(1, maxEventNumber)
                    .Select(x =>
                    {
                        var completed = completedEventNumbers.ContainsKey(x);
                        // Only completed numbers can float, and the range is half-open, from
                        // FloatingIndexStartNumber inclusive to start plus FloatingIndex
                        // exclusive.
                        var floating = completed && x >= FloatingIndexStartNumber &&
                                       x < (FloatingIndexStartNumber + FloatingIndex);

                        // Floating takes precedence over completed for the colour: primary for
                        // floating, light green for completed and pink otherwise. Each event is
                        // listed as its short name with the date on a new line.
                        return new WilsonIndexItem
                        {
                            EventNumber = x,
                            Completed = completed,
                            IsFloating = floating,
                            BackgroundColour = floating ? Colours.ColourPrimary : completed ? Colors.LightGreen : Colors.Pink,
                            Events = completed
                                ? completedEventNumbers[x]
                                    .Select(y => $"{y.ShortName}\n({y.Date:dd/MM/yyyy})")
                                    .ToList()
                                : new List<string>()
                        };
                    }).ToList();

                _isInitialised = true;
            }

            return base.OnActivateAsync(cancellationToken);
        }

        public async Task EventNumberSelected()
        {
            if(SelectedEventNumber == null)
            {
                return;
            }

            // Clearing resets the bound selection, and the copy keeps the tapped item for the rest
            // of the method.
            var selectedLocation = SelectedEventNumber;
            SelectedEventNumber = null;

            if(selectedLocation.Completed)
            {
                await _dialogProvider.ShowAlert(selectedLocation.EventNumber.ToString(), string.Join("\n", selectedLocation.Events), "Ok");
                return;
            }

            // An uncompleted number opens the map with a single event-number filter for the tapped
            // number.
            await _navigationService.NavigateToMap(Valsanoner, new MapNavigationArgs
            {
                LocationTags = new List<LocationTag>
                {
                    LocationFilters.GetEventNumberFilter(new List<int>
                    {
                        selectedLocation.EventNumber
                    })
                }
            });
        }

        private Task ShowHelp() =>
            _dialogProvider.ShowAlert("Wilson Index",
                    "The maximum contiguous series of valsano event numbers that you have attended. e.g. if you have run at an event 1, 2 and 3 then your wilson index will be 3. If you have never attended an event 1 (inaugural event) then it will be 0. Your floating index is the same principle but doesn't have to start from 1 and is shown in purple. This calculation respects your challenge settings",
                    "Ok");
    }
}
