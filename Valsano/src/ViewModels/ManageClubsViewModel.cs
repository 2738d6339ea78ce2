/*
 * Lets the user choose which saved club is active or remove one, editing the club list held by the
 * settings manager and saving after each change. On activation it copies the settings list into an
 * observable collection for binding and recomputes the empty-state flag. Picking a club runs
 * ClubSelected, which clears the selection, offers the allowed actions in an alert and applies the
 * choice to both the bound copy and the settings list. Adding a club is left to the navigator.
 */
using Caliburn.Micro;
using Valsano.Core.Framework;
using Valsano.Core.Managers;
using System.Collections.ObjectModel;
using Valsano.Common;

namespace Valsano.ViewModels
{
    public class ManageClubsViewModel : Screen
    {
        private ObservableCollection<ValsanoClub> _clubs;
        private ValsanoClub _selectedClub;
        private bool _noClubs;

        public ObservableCollection<ValsanoClub> Clubs
        {
            get => _clubs;
            set
            {
                _clubs = value;
                NotifyOfPropertyChange(() => Clubs);
            }
        }

        public ValsanoClub SelectedClub
        {
            get => _selectedClub;
            set
            {
                _selectedClub = value;
                NotifyOfPropertyChange(() => SelectedClub);
            }
        }

        public bool NoClubs
        {
            get => _noClubs;
            set
            {
                _noClubs = value;
                NotifyOfPropertyChange(() => NoClubs);
            }
        }

        private readonly INavigator _navigator;
        private readonly IDialogProvider _dialogProvider;
        private readonly IValsanoSettingsManager _valsanoSettingsManager;

        public ManageClubsViewModel(INavigator navigator,
            IDialogProvider dialogProvider,
            IValsanoSettingsManager valsanoSettingsManager)
        {
            _navigator = navigator;
            _dialogProvider = dialogProvider;
            _valsanoSettingsManager = valsanoSettingsManager;
            DisplayName = "Manage Clubs";
        }

        protected override Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // A new copy is built on each activation so it matches the settings as they are now;
            // because it is a separate collection, removals must be made in both lists.
            Clubs = new ObservableCollection<ValsanoClub>(_valsanoSettingsManager.Settings.ValsanoClubs);
            CheckClubCount();
            return base.OnActivateAsync(cancellationToken);
        }

        public async Task ClubSelected()
        {
            if (SelectedClub == null)
            {
                return;
            }

            // The club is kept locally and the selection cleared so the same row can be picked
            // again; the null this sets is ignored by the guard above.
            var club = SelectedClub;
            SelectedClub = null;

            var options = new List<string>();
            // Select is offered only for an inactive club, Remove always; any other alert result
            // leaves everything unchanged.
            if (!club.IsActive)
            {
                options.Add("Select");
            }
            options.Add("Remove");

            var alertResult = await _dialogProvider.ShowAlert(club.Name, options);
            if (alertResult == "Select")
            {
                // Clearing every club first means that after Select the chosen club is the only
                // active one.
                foreach (var valsanoClub in _valsanoSettingsManager.Settings.ValsanoClubs)
                {
                    valsanoClub.IsActive = false;
                }

                club.IsActive = true;
                _valsanoSettingsManager.Save();
            }
            else if (alertResult == "Remove")
            {
                Clubs.Remove(club);
                _valsanoSettingsManager.Settings.ValsanoClubs.Remove(club);

                // If the removed club was active and others remain, the first remaining club in
                // settings becomes active; removing the last club leaves none active.
                if (club.IsActive && _valsanoSettingsManager.Settings.ValsanoClubs.Any())
                {
                    _valsanoSettingsManager.Settings.ValsanoClubs.First().IsActive = true;
                }

                _valsanoSettingsManager.Save();
                CheckClubCount();
            }
        }

        public Task AddClub()
        {
            return _navigator.NavigateToFindClub();
        }

        public void CheckClubCount()
        {
            // Checks the bound copy, which the Remove branch keeps in step with the settings list.
            NoClubs = !Clubs.Any();
        }
    }
}
