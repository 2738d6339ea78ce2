/*
 * Shows the leagues held by the league manager as a list, with BannerText showing the current
 * game-week deadline. Each activation rebuilds the collection from the manager, so leagues added
 * on other screens appear on return. AddLeague requires login and an active athlete, then routes
 * to create, public-join or private-join screens. LeagueSelected offers view and code-copy
 * actions, plus removal for ended leagues. A removal updates both the manager and the displayed
 * collection.
 */
using Caliburn.Micro;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Valsano.Common;
using Valsano.Core.Framework;
using Valsano.Core.Managers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Valsano.ViewModels
{
    public class LeaguesViewModel : Screen
    {
        /// <summary>
        /// Name is also used as the DisplayName.
        /// </summary>
        public const string Name = "Leagues";
        public const string Icon = "leaderboard_dark.png";
        private ObservableCollection<LeagueSummary> _leagues;
        private LeagueSummary _selectedLeague;
        private bool _noLeagues;
        private string _bannerText;
        private readonly IDialogProvider _dialogProvider;
        private readonly INavigator _navigator;
        private readonly IValsanoUserManager _valsanoUserManager;
        private readonly ILeagueManager _leagueManager;
        private readonly IToastProvider _toastProvider;

        public ObservableCollection<LeagueSummary> Leagues
        {
            get { return _leagues; }
            set
            {
                _leagues = value;
                NotifyOfPropertyChange(() => Leagues);
            }
        }

        public LeagueSummary SelectedLeague
        {
            get { return _selectedLeague; }
            set
            {
                _selectedLeague = value;
                NotifyOfPropertyChange(() => SelectedLeague);
            }
        }
        public bool NoLeagues
        {
            get { return _noLeagues; }
            set
            {
                _noLeagues = value;
                NotifyOfPropertyChange(() => NoLeagues);
            }
        }
        public string BannerText
        {
            get { return _bannerText; }
            set
            {
                _bannerText = value;
                NotifyOfPropertyChange(() => BannerText);
            }
        }
        public ICommand HelpCommand { get; set; }

        public LeaguesViewModel(
            IDialogProvider dialogProvider,
            INavigator navigator,
            IValsanoUserManager valsanoUserManager,
            ILeagueManager leagueManager,
            IToastProvider toastProvider)
        {
            _dialogProvider = dialogProvider;
            _navigator = navigator;
            _valsanoUserManager = valsanoUserManager;
            _leagueManager = leagueManager;
            _toastProvider = toastProvider;
            this.DisplayName = Name;
            this.HelpCommand = new Microsoft.Maui.Controls.Command(async () => await _navigator.NavigateToLeaguesHelp());
        }
        protected override Task OnActivateAsync(System.Threading.CancellationToken cancellationToken)
        {
            // A new collection copied from the manager each time; later removals must update both
            // the manager and this copy.
            this.Leagues = new ObservableCollection<LeagueSummary>(_leagueManager.Leagues);
            this.NoLeagues = !_leagueManager.Leagues.Any();
            // Formatted as abbreviated weekday, two-digit day, abbreviated month, four-digit year
            // and 24-hour time, using the current culture.
            this.BannerText = $"Next league refresh on {_leagueManager.GetCurrentGameWeekDeadline():ddd dd MMM yyyy HH:mm}";
            return base.OnActivateAsync(cancellationToken);
        }
        public async Task AddLeague()
        {
            // Both checks are needed: joining and creating use the authorised user and the active
            // athlete.
            if(!_valsanoUserManager.UserIsAuthorised() || _valsanoUserManager.ActiveUser == null)
            {
                await _dialogProvider.ShowAlert("Alert", "Please log in to create or join leagues", "Ok");
                return;
            }

            // The choice is matched by its label; any other response, including dismissal, falls
            // through with no navigation.
            var response = await _dialogProvider.ShowAlert("Create or join a league", new List<string>() { "Create a new league", "Join a public league", "Join a private league" });
            if (response == "Create a new league")
            {
                await _navigator.NavigateToCreateLeague();
            }
            else if(response == "Join a public league")
            {
                await _navigator.NavigateToFindLeague();
            }
            else if(response == "Join a private league")
            {
                await _navigator.NavigateToJoinLeague();
            }
        }
        public async void LeagueSelected()
        {
            if (this.SelectedLeague == null) return;
            var league = this.SelectedLeague;
            // The league is copied before the selection is cleared, so the rest of the method
            // keeps its data.
            this.SelectedLeague = null;

            var actions = new List<string> { "View", "Get League Code" };

            // "Remove From List" is offered only when EndDate is at or before DateTime.UtcNow.
            if (league.EndDate <= DateTime.UtcNow)
            {
                actions.Add("Remove From List");
            }

            var response = await _dialogProvider.ShowAlert(league.Name, actions);
            if (response == "View")
            {
                await _navigator.NavigateToLeague(league.Id, league.Name);
            }
            else if (response == "Get League Code")
            {
                await this.ShowLeagueCode(league);
            }
            else if (response == "Remove From List")
            {
                _leagueManager.RemoveLeague(league);
                this.Leagues.Remove(league);
                // NoLeagues is recomputed from the manager, so removing the last ended league
                // shows the empty state.
                this.NoLeagues = !_leagueManager.Leagues.Any();
            }
        }
        async Task ShowLeagueCode(LeagueSummary league)
        {
            // The league code shown and copied is the league's Id; copying happens only when the
            // dialog returns true.
            if (await _dialogProvider.ShowAlert(league.Name, league.Id, "Close", "Copy"))
            {
                await Clipboard.SetTextAsync(league.Id);
                _toastProvider.Show("League code copied to clipboard", false);
            }
        }
    }
}
