/*
 * Shows one league, fetched by Code, with Name as its title; both are set by the caller before
 * activation. OnActivateAsync sets IsLoading only when no league is held, and RefreshCommand runs
 * LoadLeague. LoadLeague clears the league and both button flags, fetches the league, then decides
 * whether the user may join or leave. Join and leave call the API and update the league manager,
 * then set IsLoading to true instead of calling LoadLeague themselves. The league data and button
 * flags therefore stay as they were until LoadLeague runs again and resets IsLoading to false.
 */
using Caliburn.Micro;
using Valsano.Common;
using Valsano.Core.Api;
using Valsano.Core.Framework;
using Valsano.Core.Managers;
using Valsano.Core.Models.Requests;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Valsano.ViewModels
{
    public class LeagueViewModel : Screen
    {
        private League _league;
        private LeaguePlayer _selectedPlayer;
        private bool _canJoinLeague;
        private bool _canLeaveLeague;
        private bool _isLoading;
        private bool _isJoiningOrLeavingLeague;
        private readonly IValsanoApi _valsanoApi;
        private readonly IToastProvider _toastProvider;
        private readonly IDialogProvider _dialogProvider;
        private readonly INavigator _navigator;
        private readonly IValsanoUserManager _valsanoUserManager;
        private readonly ILeagueManager _leagueManager;

        public League League
        {
            get { return _league; }
            set
            {
                _league = value;
                NotifyOfPropertyChange(() => League);
            }
        }

        public LeaguePlayer SelectedPlayer
        {
            get { return _selectedPlayer; }
            set
            {
                _selectedPlayer = value;
                NotifyOfPropertyChange(() => SelectedPlayer);
            }
        }
        public bool CanJoinLeague
        {
            get { return _canJoinLeague; }
            set
            {
                _canJoinLeague = value;
                NotifyOfPropertyChange(() => CanJoinLeague);
            }
        }
        public bool CanLeaveLeague
        {
            get { return _canLeaveLeague; }
            set
            {
                _canLeaveLeague = value;
                NotifyOfPropertyChange(() => CanLeaveLeague);
            }
        }
        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                _isLoading = value;
                NotifyOfPropertyChange(() => IsLoading);
                // NoData depends on IsLoading, so it is raised here too. League's setter does not
                // raise it, so the view re-reads NoData only when IsLoading changes, as at the end
                // of LoadLeague.
                NotifyOfPropertyChange(() => NoData);
            }
        }
        public bool IsJoiningOrLeavingLeague
        {
            get { return _isJoiningOrLeavingLeague; }
            set
            {
                _isJoiningOrLeavingLeague = value;
                NotifyOfPropertyChange(() => IsJoiningOrLeavingLeague);
            }
        }
        public bool NoData
        {
            // True only when no load is in progress and no league is held, for example after a
            // failed fetch.
            get { return !IsLoading && League == null; }
        }
        public ICommand RefreshCommand { get; set; }
        public string Name { get; set; }
        public string Code { get; set; }

        public LeagueViewModel(
            IValsanoApi valsanoApi,
            IToastProvider toastProvider,
            IDialogProvider dialogProvider,
            INavigator navigator,
            IValsanoUserManager valsanoUserManager,
            ILeagueManager leagueManager)
        {
            _valsanoApi = valsanoApi;
            _toastProvider = toastProvider;
            _dialogProvider = dialogProvider;
            _navigator = navigator;
            _valsanoUserManager = valsanoUserManager;
            _leagueManager = leagueManager;
            // Kept empty until activation copies Name into it.
            this.DisplayName = string.Empty;
            this.RefreshCommand = new Microsoft.Maui.Controls.Command(async () => await LoadLeague());
        }
        protected override Task OnActivateAsync(System.Threading.CancellationToken cancellationToken)
        {
            this.DisplayName = Name;
            // Only an unloaded screen is put into the loading state; returning to a screen that
            // already holds a league keeps its data.
            if (this.ShouldRefresh())
            {
                IsLoading = true;
            }

            return base.OnActivateAsync(cancellationToken);
        }
        public async Task LoadLeague()
        {
            // Clearing first means a failed fetch leaves League null and both buttons hidden, so
            // NoData becomes true once IsLoading is reset below.
            this.League = null;
            this.CanLeaveLeague = false;
            this.CanJoinLeague = false;

            var response = await _valsanoApi.GetLeague(Code);
            if (response.Success)
            {
                this.League = response.Data;

                // A complete league offers neither join nor leave.
                if (!this.League.IsComplete)
                {
                    // Membership is matched on the authenticated user id, not on the athlete
                    // barcode.
                    if (this.League.Players.Any(x => x.UserId == _valsanoUserManager.AuthenticatedUser.Id))
                    {
                        this.CanLeaveLeague = true;
                    }
                    else
                    {
                        this.CanJoinLeague = true;
                    }
                }
            }
            else
            {
                _toastProvider.Show(response.Error, true);
            }

            this.IsLoading = false;
        }
        public async Task PlayerSelected()
        {
            // The player is copied before the selection is cleared, so the dialog can still use
            // its name and id.
            if (this.SelectedPlayer == null) return;
            var player = this.SelectedPlayer;
            this.SelectedPlayer = null;

            var actions = new List<string> { "Profile" };

            // "Compare" is offered only when there is an active athlete to compare against.
            if (_valsanoUserManager.ActiveUser != null)
            {
                actions.Add("Compare");
            }

            // The choice is matched by its label; any other response, such as dismissing the
            // dialog, does nothing.
            var response = await _dialogProvider.ShowAlert(player.Name, actions);
            if (response == "Profile")
            {
                await _navigator.NavigateToProfile(player.Name, player.Id);
            }
            else if (response == "Compare")
            {
                await _navigator.NavigateToCompare(player.Id);
            }
        }
        public async Task JoinLeague()
        {
            this.IsJoiningOrLeavingLeague = true;

            var response = await _valsanoApi.JoinLeague(new JoinLeagueRequest
            {
                AthleteBarcode = _valsanoUserManager.ActiveUser.Barcode,
                AthleteName = _valsanoUserManager.ActiveUser.Name,
                UserId = _valsanoUserManager.AuthenticatedUser.Id
            }, this.Code);

            if (response.Success)
            {
                // Adds the league to the local list so the leagues screen shows it on its next
                // activation.
                _leagueManager.AddLeague(new LeagueSummary
                {
                    Id = response.Data.Id,
                    Name = response.Data.Name,
                    StartDate = response.Data.StartDate,
                    TotalGameWeeks = response.Data.TotalGameWeeks
                });

                this.IsLoading = true;
            }
            else
            {
                _toastProvider.Show(response.Error, true);
            }

            this.IsJoiningOrLeavingLeague = false;
        }
        public async Task LeaveLeague()
        {
            var text = "Are you sure that you want to leave this league?";
            // The extra warning depends on the loaded League, so this is only reached after a
            // successful load.
            if (this.League.TotalPlayers == 1)
            {
                text += " Since you are the only player in the league, leaving will also end the league.";
            }

            var response = await _dialogProvider.ShowAlert("Leave League", text, "No", "Yes");
            // Nothing changes unless the dialog returns true.
            if (!response) return;

            this.IsJoiningOrLeavingLeague = true;

            var apiRespone = await _valsanoApi.LeaveLeague(Code, _valsanoUserManager.AuthenticatedUser.Id);
            if (apiRespone.Success)
            {
                // The league may be missing from the local list, for example when it was joined
                // on another device, so the local removal only runs when it is found.
                var localLeague = _leagueManager.Leagues.FirstOrDefault(x => x.Id == Code);
                if (localLeague != null)
                {
                    _leagueManager.RemoveLeague(localLeague);
                }
                // Sets the loading state without reloading; fresh data and button flags arrive
                // only when LoadLeague next runs.
                this.IsLoading = true;
            }
            else
            {
                _toastProvider.Show(apiRespone.Error, true);
            }

            this.IsJoiningOrLeavingLeague = false;
        }
        private bool ShouldRefresh()
        {
            // A null League, either not yet loaded or cleared by LoadLeague, is the only condition
            // for a refresh.
            return this.League == null;
        }
    }
}
