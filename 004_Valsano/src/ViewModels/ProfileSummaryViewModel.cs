using System.Windows.Input;
using Caliburn.Micro;
using Microsoft.Maui.Controls;
using Valsano.Common;
using Valsano.Messages;

namespace Valsano.ViewModels;

/// <summary>
/// First tab of the profile: the runner's name, barcode and totals, taken from the profile that
/// ProfileViewModel publishes. Messages are received only between Open and Close.
/// </summary>
public class ProfileSummaryViewModel : TabViewModel, IHandle<ProfileUpdateMessage>
{
    private string _name;
    private string _barcode;
    private ValsanonerDetailed _valsanoner;
    private bool _isLoading;

    private readonly IEventAggregator _events;

    public string Name
    {
        get => _name;
        set
        {
            _name = value;
            NotifyOfPropertyChange(() => Name);
        }
    }

    public string Barcode
    {
        get => _barcode;
        set
        {
            _barcode = value;
            NotifyOfPropertyChange(() => Barcode);
        }
    }

    public ValsanonerDetailed Valsanoner
    {
        get => _valsanoner;
        set
        {
            _valsanoner = value;
            NotifyOfPropertyChange(() => Valsanoner);
            NotifyOfPropertyChange(() => AgeCategory);
            NotifyOfPropertyChange(() => TotalRuns);
            NotifyOfPropertyChange(() => TotalEvents);
            NotifyOfPropertyChange(() => TotalVolunteers);
            NotifyOfPropertyChange(() => NoData);
        }
    }

    public bool IsLoading
    {
        get => _isLoading;
        set
        {
            _isLoading = value;
            NotifyOfPropertyChange(() => IsLoading);
            NotifyOfPropertyChange(() => NoData);
        }
    }

    public string AgeCategory => Valsanoner?.AgeCategory;

    public int TotalRuns => Valsanoner?.AllValsanos.Count ?? 0;

    public int TotalEvents => Valsanoner?.EventSummaries.Count ?? 0;

    public int TotalVolunteers => Valsanoner?.VolunteerSummaries.Sum(x => x.Times) ?? 0;

    public bool NoData => !IsLoading && Valsanoner == null;

    public ICommand RefreshCommand { get; set; }

    public ProfileSummaryViewModel(IEventAggregator events)
    {
        _events = events;

        DisplayName = "Summary tab";
        Icon = "person_light.png";
        Label = "Summary";

        // Refresh asks the profile owner to refetch; the data comes back as a ProfileUpdateMessage.
        RefreshCommand = new Command(async () => await _events.PublishOnUIThreadAsync(new RefreshProfileMessage()));
    }

    public override void Open()
    {
        _events.SubscribeOnPublishedThread(this);
    }

    public override void Close()
    {
        _events.Unsubscribe(this);
    }

    /// <summary>
    /// A message without a profile means a load is under way; one with a profile ends loading and
    /// shows its data, or the empty state when none came back.
    /// </summary>
    public Task HandleAsync(ProfileUpdateMessage message, CancellationToken cancellationToken)
    {
        Name = message.Name;

        if (message.Profile == null)
        {
            IsLoading = true;
            return Task.CompletedTask;
        }

        Barcode = message.Barcode;
        Valsanoner = message.Profile.DataAvailable ? message.Profile.Data : null;
        IsLoading = false;

        return Task.CompletedTask;
    }
}
