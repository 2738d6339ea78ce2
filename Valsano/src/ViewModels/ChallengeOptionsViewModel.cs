/*
 * Exposes three challenge toggles that read and write the settings manager's ChallengeSettings
 * object directly, keeping no copy of their own. Edits change the in-memory settings at once, and
 * they are written out through Save when the screen deactivates.
 */
using Caliburn.Micro;
using Valsano.Core.Managers;

namespace Valsano.ViewModels;

public class ChallengeOptionsViewModel : Screen
{
    private readonly IValsanoSettingsManager _valsanoSettingsManager;

    /// <summary>
    /// The setter writes straight into the manager's settings, so anything else reading them sees
    /// the change before it is saved.
    /// </summary>
    public bool Include5kVolunteering
    {
        get => _valsanoSettingsManager.Settings.ChallengeSettings.Include5kVolunteering;
        set
        {
            _valsanoSettingsManager.Settings.ChallengeSettings.Include5kVolunteering = value;
            NotifyOfPropertyChange(() => Include5kVolunteering);
        }
    }
    
    public bool IncludeJuniorValsanos
    {
        get => _valsanoSettingsManager.Settings.ChallengeSettings.IncludeJuniorValsanos;
        set
        {
            _valsanoSettingsManager.Settings.ChallengeSettings.IncludeJuniorValsanos = value;
            NotifyOfPropertyChange(() => IncludeJuniorValsanos);
        }
    }
    
    public bool IncludeJuniorVolunteering
    {
        get => _valsanoSettingsManager.Settings.ChallengeSettings.IncludeJuniorVolunteering;
        set
        {
            _valsanoSettingsManager.Settings.ChallengeSettings.IncludeJuniorVolunteering = value;
            NotifyOfPropertyChange(() => IncludeJuniorVolunteering);
        }
    }

    public ChallengeOptionsViewModel(IValsanoSettingsManager valsanoSettingsManager)
    {
        _valsanoSettingsManager = valsanoSettingsManager;
        DisplayName = "Challenge Options";
    }

    /// <summary>
    /// Save runs on each deactivation, whether or not the screen is closing, before the base
    /// deactivation runs.
    /// </summary>
    protected override Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
    {
        _valsanoSettingsManager.Save();
        return base.OnDeactivateAsync(close, cancellationToken);
    }
}
