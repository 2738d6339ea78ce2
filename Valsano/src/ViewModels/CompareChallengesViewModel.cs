/*
 * Compares the challenge progress of two profiles side by side in a tab. It is driven by
 * CompareUpdateMessage events, which it receives only between Open and Close. A loading message
 * shows the busy state. A finished message carrying both profiles is kept in _message and turned
 * into paired challenges by ShowChallenges, which runs the shared challenge manager once for each
 * profile. Tapping a pair opens either side's challenge, using profile data from the stored
 * message.
 */
using System.Windows.Input;
using Caliburn.Micro;
using Microsoft.Maui.Controls;
using Valsano.Common;
using Valsano.Core.Framework;
using Valsano.Core.Managers;
using Valsano.Messages;
using Valsano.Models;

namespace Valsano.ViewModels
{
	public class CompareChallengesViewModel : TabViewModel, IHandle<CompareUpdateMessage>
	{
		private string _yourName;
		private string _theirName;
		private string _yourOverallCompletion;
		private string _theirOverallCompletion;
		private IList<ChallengeComparison> _challenges;
		private ChallengeComparison _selectedChallenge;
		private bool _isLoading;
		/// <summary>
		/// Set when a message started the loading state, so that the next refresh command does not
		/// request another profile refresh.
		/// </summary>
		private bool _preventRefreshMessage;
        private CompareUpdateMessage _message;
        
		private readonly IEventAggregator _events;
        private readonly INavigator _navigationService;
        private readonly IValsanoChallengeManager _valsanoChallengeManager;
        private readonly IDialogProvider _dialogProvider;
		
		public string YourName
		{
			get => _yourName;
			set
			{
				_yourName = value;
                NotifyOfPropertyChange(() => YourName);
			}
		}
		
		public string TheirName
		{
			get => _theirName;
			set
			{
				_theirName = value;
                NotifyOfPropertyChange(() => TheirName);
			}
		}
		
		public string YourOverallCompletion
		{
			get => _yourOverallCompletion;
			set
			{
				_yourOverallCompletion = value;
                NotifyOfPropertyChange(() => YourOverallCompletion);
			}
		}
		
		public string TheirOverallCompletion
		{
			get => _theirOverallCompletion;
			set
			{
				_theirOverallCompletion = value;
                NotifyOfPropertyChange(() => TheirOverallCompletion);
			}
		}
		
		public IList<ChallengeComparison> Challenges
		{
			get => _challenges;
			set
			{
				_challenges = value;
                NotifyOfPropertyChange(() => Challenges);
			}
		}

		public ChallengeComparison SelectedChallenge
		{
			get => _selectedChallenge;
			set
			{
				_selectedChallenge = value;
                NotifyOfPropertyChange(() => SelectedChallenge);
			}
		}

		public bool IsLoading
		{
			get => _isLoading;
			set
			{
				_isLoading = value;
                NotifyOfPropertyChange(() => IsLoading);
				// AnyChallenges and NoData depend on IsLoading. HandleAsync assigns Challenges
				// before clearing IsLoading, so these notifications see the new list.
				NotifyOfPropertyChange(() => AnyChallenges);
				NotifyOfPropertyChange(() => NoData);
			}
		}

		public bool AnyChallenges => !IsLoading && Challenges.Any();
		public bool NoData => !IsLoading && !Challenges.Any();

		public ICommand RefreshCommand { get; set; }

		public CompareChallengesViewModel(
            IEventAggregator events,
            INavigator navigationService,
            IValsanoChallengeManager valsanoChallengeManager,
            IDialogProvider dialogProvider)
        {
			_events = events;
			_navigationService = navigationService;
			_valsanoChallengeManager = valsanoChallengeManager;
            _dialogProvider = dialogProvider;

			DisplayName = "Comapre challenges tab";
			Icon = "trophy_light.png";
			Label = "Challenges";
			
			RefreshCommand = new Command(async () => await TriggerRefresh());

			Challenges = new List<ChallengeComparison>();
		}

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // A stored message is required because ShowChallenges reads both profiles from it. The
            // flag is cleared before the rebuild starts.
            if (_valsanoChallengeManager.RecalculationRequired && _message != null)
            {
                _valsanoChallengeManager.RecalculationRequired = false;
                await ShowChallenges();
            }
            
            await base.OnActivateAsync(cancellationToken);
        }
        
		public override void Open()
		{
			_events.SubscribeOnPublishedThread(this);
		}

		public override void Close()
		{
			_events.Unsubscribe(this);
		}

		public async Task ChallengeSelected()
		{
			if (SelectedChallenge == null) return;

			var challenge = SelectedChallenge;
			SelectedChallenge = null;

			var items = new List<string>()
			{
				"Mine",
				"Theirs"
			};

			var option = await _dialogProvider.ShowAlert(challenge.Name, items);
			
			// Other dialog results leave the manager untouched. _message is present whenever the
			// list holds pairs, because only ShowChallenges fills it.
			if (option == "Mine" || option == "Theirs")
			{
				_valsanoChallengeManager.SelectedChallenge = option == "Mine" ? challenge.YourChallenge : challenge.TheirChallenge;
                await _navigationService.NavigateToChallenge(option == "Mine" ? _message.YourProfile.Data : _message.TheirProfile.Data);
            }
		}
		
		public async Task HandleAsync(CompareUpdateMessage message, CancellationToken cancellationToken)
		{
			if (message.IsLoading)
			{
				// A further loading message while already loading changes nothing, so the flag is
				// set only once.
				if (!IsLoading)
				{
					_preventRefreshMessage = true;
					IsLoading = true;
				}
			}
			else
			{
				// Without both profiles the list is emptied, and any previously stored message
				// stays.
				if (message.YourProfile.DataAvailable && message.TheirProfile.DataAvailable)
				{
                    _message = message;
                    await ShowChallenges();
				}
				else
				{
					Challenges = new List<ChallengeComparison>();
				}

				IsLoading = false;
			}
		}
        
        private async Task ShowChallenges()
        {
            var challenges = new List<ChallengeComparison>();

            // The manager keeps only its latest build, so your challenges and completion are
            // copied out before the second build overwrites them.
            await _valsanoChallengeManager.BuildChallenges(_message.YourProfile.Data);
			
            // Both lists use the same ordering, enabled first and then by name. The loop walks
            // your list and indexes theirs at the same positions, so it relies on both builds
            // yielding the same set of challenges.
            var yourChallenges = _valsanoChallengeManager.AllChallenges
                .OrderBy(x => x.IsEnabled ? 0 : 1)
                .ThenBy(x => x.Name)
                .ToList();
            
            YourName = _message.YourProfile.Data.Name;
            // For example, an OverallCompletion of 45 is shown as "45%".
            YourOverallCompletion = $"{_valsanoChallengeManager.OverallCompletion}%";

			await _valsanoChallengeManager.BuildChallenges(_message.TheirProfile.Data);

            var theirChallenges = _valsanoChallengeManager.AllChallenges
                .OrderBy(x => x.IsEnabled ? 0 : 1)
                .ThenBy(x => x.Name)
                .ToList();
			
            TheirName = _message.TheirProfile.Data.Name;
            TheirOverallCompletion = $"{_valsanoChallengeManager.OverallCompletion}%";
			
            for (var i = 0; i < yourChallenges.Count; i++)
            {
                challenges.Add(new ChallengeComparison
                {
                    YourChallenge = new Challenge(yourChallenges[i]),
                    TheirChallenge = new Challenge(theirChallenges[i])
                });
            }

            Challenges = challenges;
        }
		
		private Task TriggerRefresh()
		{
			// The first refresh after a message-driven load publishes nothing and only clears the
			// flag. Later refreshes publish a RefreshProfileMessage on the UI thread.
			if (!_preventRefreshMessage)
			{
				return _events.PublishOnUIThreadAsync(new RefreshProfileMessage());
			}

			_preventRefreshMessage = false;
			return Task.CompletedTask;
		}
	}
}
