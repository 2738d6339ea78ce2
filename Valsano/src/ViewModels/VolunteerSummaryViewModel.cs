/*
 * Detail screen for one volunteer entry whose fields the caller sets before activation. Activation
 * titles the screen with EventDate and joins the event name and run number into one label.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Valsano.Common;
using Caliburn.Micro;

namespace Valsano.ViewModels;

public class VolunteerSummaryViewModel : Screen
{
    private string _eventNameAndRunNumber;

    public string EventNameAndRunNumber
    {
        get => _eventNameAndRunNumber;
        set
        {
            _eventNameAndRunNumber = value;
            NotifyOfPropertyChange(() => EventNameAndRunNumber);
        }
    }

    public string AtheleteName { get; set; }

    public string EventShortName { get; set; }

    public string EventDate { get; set; }

    public string RoleName { get; set; }

    public int RunNumber { get; set; }
    
    public List<Achievement> Achievements { get; set; }

    public VolunteerSummaryViewModel()
    {
        DisplayName = string.Empty;
    }

    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        DisplayName = EventDate;
        // For EventShortName "Riverside" and RunNumber 42 this gives "Riverside #42"; a null name
        // leaves just " #42".
        EventNameAndRunNumber = $"{EventShortName} #{RunNumber}";
        return base.OnActivateAsync(cancellationToken);
    }
}
