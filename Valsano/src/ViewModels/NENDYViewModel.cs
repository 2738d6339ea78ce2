/*
 * Ranks nearby event locations by straight-line distance from Position, skipping visited ones
 * unless IncludeVisited is set and keeping only countries in the optional settings filter. Each
 * entry is also flagged as visited or planned. The list is rebuilt on every activation and on
 * every IncludeVisited change. Selecting a row passes its location name to the options manager.
 */
using Caliburn.Micro;
using Valsano.Common;
using Valsano.Core.Framework;
using Valsano.Core.Managers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Valsano.ViewModels
{
    /// <summary>
    /// Ranks locations by distance from Position, excluding visited ones unless IncludeVisited is
    /// set. Locations and Position must be assigned before activation, since CalculateNENDYs
    /// dereferences both.
    /// </summary>
    public class NENDYViewModel : Screen
    {
        private List<NENDY> _events;
        private NENDY _selectedEvent;
        private bool _includeVisited;

        /// <summary>
        /// Keyed by EventNumber but queried with each location's Id, so a location is marked
        /// planned only when those two values coincide.
        /// </summary>
        private readonly Dictionary<int, EventPlannerItem> _plannedItems;
        private readonly IValsanoOptionsManager _valsanoOptionsManager;
        private readonly IDialogProvider _dialogProvider;
        private readonly IValsanoSettingsManager _valsanoSettingsManager;
        private readonly IEventPlannerManager _eventPlannerManager;

        public List<NENDY> Events
        {
            get => _events;
            set
            {
                _events = value;
                NotifyOfPropertyChange(() => Events);
            }
        }

        public NENDY SelectedEvent
        {
            get => _selectedEvent;
            set
            {
                _selectedEvent = value;
                NotifyOfPropertyChange(() => SelectedEvent);
            }
        }

        /// <summary>
        /// Changing this recalculates the list immediately.
        /// </summary>
        public bool IncludeVisited
        {
            get => _includeVisited;
            set
            {
                _includeVisited = value;
                NotifyOfPropertyChange(() => IncludeVisited);
                // There is no equality check, so assigning the current value still triggers a full
                // recalculation.
                CalculateNENDYs();
            }
        }

        public ICommand HelpCommand { get; private set; }

        public List<MapLocation> Locations { get; set; }

        public Position Position { get; set; }

        public NENDYViewModel(IValsanoOptionsManager valsanoOptionsManager, IDialogProvider dialogProvider, IValsanoSettingsManager valsanoSettingsManager, IEventPlannerManager eventPlannerManager)
        {
            _valsanoOptionsManager = valsanoOptionsManager;
            _dialogProvider = dialogProvider;
            _valsanoSettingsManager = valsanoSettingsManager;
            _eventPlannerManager = eventPlannerManager;
            DisplayName = "Events Nearby";

            // Only plans dated today or later are kept, one per event number, with the first one
            // winning. This is captured once at construction, so plans added later are not
            // reflected.
            _plannedItems = _eventPlannerManager.Items.Values.Where(x => x.Date.Date.Date >= DateTime.Now.Date).GroupBy(x => x.EventNumber).ToDictionary(x => x.Key, x => x.First());
            HelpCommand = new Microsoft.Maui.Controls.Command(async () => await ShowHelp());
        }

        protected override Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Recomputing here picks up changes to units or the country filter, because settings
            // are read afresh on each calculation.
            CalculateNENDYs();
            return base.OnActivateAsync(cancellationToken);
        }

        public async Task NENDYSelected()
        {
            if (SelectedEvent == null)
            {
                return;
            }

            var selected = SelectedEvent;
            // Cleared before the options are shown, so tapping the same row again raises a fresh
            // selection.
            SelectedEvent = null;
            await _valsanoOptionsManager.ShowOptions(selected.Location.Name);
        }

        private Task ShowHelp()
        {
            var message = "Your nearest event not done yet, so the closest event to your current or selected location that you haven't attended";
            return _dialogProvider.ShowAlert("NENDY", message, "Ok");
        }

        private void CalculateNENDYs()
        {
            var events = new List<NENDY>();
            // One decimal place in the displayed distance. Example: 3.456 becomes "3.5
            // kilometres".
            var rounding = 1;
            // Any setting other than Imperial falls back to kilometres.
            var distanceUnits = _valsanoSettingsManager.Settings.UnitsOfMeasure == UnitsOfMeasure.Imperial ? Microsoft.Maui.Devices.Sensors.DistanceUnits.Miles : Microsoft.Maui.Devices.Sensors.DistanceUnits.Kilometers;
            var formattedUnits = distanceUnits == Microsoft.Maui.Devices.Sensors.DistanceUnits.Miles ? "miles" : "kilometres";
            // Built from the country Ids in settings. An empty filter means hasCountryFilter is
            // false, so every country passes.
            var countryFilter = _valsanoSettingsManager.Settings.MapSettings.NENDYCountryFilter.ToLookup(x => x, x => x);
            var hasCountryFilter = countryFilter.Any();

            foreach (var location in Locations)
            {
                // When ShowVolunteeredOnlyAsVisited is on, volunteered-only locations are excluded
                // like visited ones, and HasVisited below marks them the same way.
                if (!IncludeVisited && location.IsVisited)
                {
                    continue;
                }
                else if (!IncludeVisited && _valsanoSettingsManager.Settings.MapSettings.ShowVolunteeredOnlyAsVisited && location.HasVoluntered)
                {
                    continue;
                }
                else if (hasCountryFilter && !countryFilter.Contains(location.Location.ValsanoCountry.Id))
                {
                    continue;
                }

                // Measured from the location's coordinates to Position in the chosen units, so a
                // null Position throws here.
                var distance = Microsoft.Maui.Devices.Sensors.LocationExtensions.CalculateDistance(new Microsoft.Maui.Devices.Sensors.Location(location.Location.Position.Latitude, location.Location.Position.Longitude), Position.Latitude, Position.Longitude, distanceUnits);
                // HasVisited uses the same test as the skip rules above. Flagged rows can only
                // appear when IncludeVisited is on.
                var e = new NENDY {
                    Location = location.Location,
                    Distance = distance,
                    FormattedDistance = $"{Math.Round(distance, rounding)} {formattedUnits}",
                    HasVisited = location.IsVisited || (_valsanoSettingsManager.Settings.MapSettings.ShowVolunteeredOnlyAsVisited && location.HasVoluntered),
                    IsPlanned = _plannedItems.ContainsKey(location.Location.Id)
                };

                events.Add(e);
            }

            // Keeps the nearest 150. Example: the nearest location gets Rank 1. The next event
            // number is computed only for the kept entries.
            events = events.OrderBy(x => x.Distance).Take(150).Select((x, i) => { x.Rank = i + 1; x.RunNumber = EventNumberCalculator.CalculateNextEventNumber(x.Location); return x; }).ToList();
            // The whole list is replaced rather than edited, and the setter raises the change so
            // the view rebinds.
            Events = events;
        }
    }
}
