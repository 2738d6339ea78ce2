/*
 * Exposes the planner's two switches, for including Sundays and special events, as bindable
 * properties that read and write straight through to the shared settings object held by the
 * settings manager. Changes stay in memory until the screen is deactivated, when the whole
 * settings object is saved.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Valsano.Core.Managers;

namespace Valsano.ViewModels;

public class EventPlannerOptionsViewModel : Screen
{
    private readonly IValsanoSettingsManager _valsanoSettingsManager;

    public bool IncludeSundays
    {
        get => _valsanoSettingsManager.Settings.EventPlannerSettings.IncludeSundays;
        set
        {
            _valsanoSettingsManager.Settings.EventPlannerSettings.IncludeSundays = value;
            NotifyOfPropertyChange(() => IncludeSundays);
        }
    }

    public bool IncludeSpecialEvents
    {
        get => _valsanoSettingsManager.Settings.EventPlannerSettings.IncludeSpecialEvents;
        set
        {
            _valsanoSettingsManager.Settings.EventPlannerSettings.IncludeSpecialEvents = value;
            NotifyOfPropertyChange(() => IncludeSpecialEvents);
        }
    }

    public EventPlannerOptionsViewModel(IValsanoSettingsManager valsanoSettingsManager)
    {
        _valsanoSettingsManager = valsanoSettingsManager;
        DisplayName = "Planner Options";
    }

    protected override Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
    {
        // Saving here rather than in each setter writes the settings once per visit, however many
        // switches were toggled.
        _valsanoSettingsManager.Save();

        return base.OnDeactivateAsync(close, cancellationToken);
    }
}
