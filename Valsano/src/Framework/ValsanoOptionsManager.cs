/*
 * Looks up an event location by name or id and, when it exists and is not private, shows an option
 * list. The list is built from the caller's extra options placed around a fixed "View" entry.
 * Choosing "View", or having it be the only option, opens the course screen through the navigator.
 * The chosen text is returned so callers can act on their own extras.
 */
using Valsano.Common;
using Valsano.Core.Framework;
using Valsano.Core.Managers;

namespace Valsano.Framework;

public class ValsanoOptionsManager : IValsanoOptionsManager
{
    private readonly IDialogProvider _dialogProvider;
    private readonly IValsanoLocationManager _valsanoLocationManager;
    private readonly INavigator _navigationService;

    public ValsanoOptionsManager(
        IDialogProvider dialogProvider, 
        IValsanoLocationManager valsanoLocationManager,
        INavigator navigationService)
    {
        _dialogProvider = dialogProvider;
        _valsanoLocationManager = valsanoLocationManager;
        _navigationService = navigationService;
    }

    /// <summary>
    /// Name lookup; a missing or private location both produce the same alert and an empty result.
    /// </summary>
    public async Task<string> ShowOptions(string name, IEnumerable<string>? additionalOptionsAbove = null, IEnumerable<string>? additionalOptionsBelow = null)
    {
        var valsanoLocation = _valsanoLocationManager.GetLocation(name);
        if (valsanoLocation != null && valsanoLocation.Status != LocationStatus.Private)
        {
            return await ShowOptionsForValsano(valsanoLocation, additionalOptionsAbove, additionalOptionsBelow);
        }
        await _dialogProvider.ShowAlert("Alert", "This event no longer takes place", "Ok");
        return string.Empty;
    }

    /// <summary>
    /// Id lookup with the same rules as the name overload.
    /// </summary>
    public async Task<string> ShowOptions(int id, IEnumerable<string>? additionalOptionsAbove = null, IEnumerable<string>? additionalOptionsBelow = null)
    {
        var valsanoLocation = _valsanoLocationManager.GetLocation(id);
        if (valsanoLocation != null && valsanoLocation.Status != LocationStatus.Private)
        {
            return await ShowOptionsForValsano(valsanoLocation, additionalOptionsAbove, additionalOptionsBelow);
        }
        await _dialogProvider.ShowAlert("Alert", "This event no longer takes place", "Ok");
        return string.Empty;
    }

    /// <summary>
    /// Options above come first, then "View", then options below, in the order given.
    /// </summary>
    private async Task<string> ShowOptionsForValsano(ValsanoLocation valsanoLocation, IEnumerable<string>? additionalOptionsAbove, IEnumerable<string>? additionalOptionsBelow)
    {
        var options = new List<string>();
        if (additionalOptionsAbove != null && additionalOptionsAbove.Any())
        {
            options.AddRange(additionalOptionsAbove);
        }

        options.Add("View");

        if (additionalOptionsBelow != null && additionalOptionsBelow.Any())
        {
            options.AddRange(additionalOptionsBelow);
        }

        // With both extra lists null or empty the list is just "View", so the dialog is skipped
        // and the course opens straight away.
        if (options.Count == 1)
        {
            await _navigationService.NavigateToCourse(valsanoLocation);
            return await Task.FromResult(string.Empty);
        }

        // The result is returned even when it is "View", so callers should ignore that value since
        // navigation has already happened.
        var result = await _dialogProvider.ShowAlert(valsanoLocation.ShortName, options);
        if (result == "View")
        {
            await _navigationService.NavigateToCourse(valsanoLocation);
        }
        return result;
    }
}
