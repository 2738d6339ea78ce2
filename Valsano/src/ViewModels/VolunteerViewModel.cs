/*
 * Shows the volunteer positions in a Roster supplied by the caller and helps the user email the
 * event to volunteer. Activation copies the roster's date and positions into bindable properties.
 * Volunteer asks whether to draft the request, then opens the platform email composer addressed to
 * EventEmail, either filled in or with only the recipient. The backing fields sit at the end of
 * the class.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Valsano.Common;
using Valsano.Core.Framework;
using Valsano.Core.Managers;
using Microsoft.Maui.ApplicationModel.Communication;
using Caliburn.Micro;

namespace Valsano.ViewModels;

public class VolunteerViewModel : Screen
{
    public string Date
    {
        get => _date;
        set
        {
            _date = value;
            NotifyOfPropertyChange(() => Date);
        }
    }

    public IList<ValsanoVolunteerPosition> VolunteerPositions
    {
        get => _volunteerPositions;
        set
        {
            _volunteerPositions = value;
            NotifyOfPropertyChange(() => VolunteerPositions);
        }
    }

    public ValsanoVolunteerPosition SelectedVolunteerPosition
    {
        get => _selectedVolunteerPosition;
        set
        {
            _selectedVolunteerPosition = value;
            NotifyOfPropertyChange(() => SelectedVolunteerPosition);
        }
    }

    public string EventEmail { get; set; }
    public ValsanoVolunteerRoster Roster { get; set; }
    public string ShortName { get; set; }

    private readonly IDialogProvider _dialogProvider;
    private readonly IValsanoUserManager _valsanoUserManager;

    public VolunteerViewModel(IDialogProvider dialogProvider, IValsanoUserManager valsanoUserManager)
    {
        _dialogProvider = dialogProvider;
        _valsanoUserManager = valsanoUserManager;

        DisplayName = "Volunteer Roster";
        VolunteerPositions = new List<ValsanoVolunteerPosition>();
    }

    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // Roster must be set before activation; Positions is copied into a new list.
        Date = Roster.FormattedDate;
        VolunteerPositions = Roster.Positions.ToList();
        return base.OnActivateAsync(cancellationToken);
    }

    /// <summary>
    /// Clears the selection, so no position stays selected.
    /// </summary>
    public void SelectionChanged()
    {
        SelectedVolunteerPosition = null;
    }
    
    public async Task Volunteer()
    {
        var result = await _dialogProvider.ShowAlert(
            "Would you like us to generate the request email for you?", new[] { "Yes", "No" });
        // A null result, from dismissing the dialog, opens no email.
        if (result != null)
        {
            try
            {
                var message = new EmailMessage();
                // "Yes" adds a subject and a body built from ShortName, Date and the active user;
                // any other answer leaves only the recipient.
                if (result is "Yes")
                {
                    message.To = new List<string> { EventEmail };
                    message.Subject = "Volunteering Request";
                    // With no active user, the literal placeholders {Barcode} and {Name} stay in
                    // the text.
                    message.Body =
                        $"Hi {ShortName} team, I'd like to volunteer on {Date}. My barcode number is {_valsanoUserManager?.ActiveUser?.Barcode ?? "{Barcode}"}.\n\nMany thanks\n{_valsanoUserManager?.ActiveUser?.Name ?? "{Name}"}";
                } else
                {
                    message.To = new List<string> { EventEmail };
                }

                // Any exception from building or opening the draft is caught and ignored, so the
                // method returns without notice.
                await Email.ComposeAsync(message);
            }
            catch
            {
            }
        }
    }
    
    #region Backing Variables

    private string _date;
    private IList<ValsanoVolunteerPosition> _volunteerPositions;
    private ValsanoVolunteerPosition _selectedVolunteerPosition;

    #endregion
}
