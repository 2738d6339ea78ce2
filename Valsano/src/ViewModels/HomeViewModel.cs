/*
 * Builds the home screen from the "me" and main-menu child view models, whose activation is tied
 * to this screen through Caliburn.Micro's ConductWith. The screen listens for the main menu's
 * OnClose event and clears IsPresented when it fires. On every activation it asks the news view
 * model to check for unread items.
 */
using Caliburn.Micro;
using System.Threading;
using System.Threading.Tasks;

namespace Valsano.ViewModels
{
    public class HomeViewModel : Screen
    {
        /// <summary>
        /// Backs IsPresented; within this class it is only written by the main menu's OnClose
        /// handler, which sets it to false.
        /// </summary>
        private bool _isPresented;
        private readonly NewsViewModel _newsViewModel;

        public bool IsPresented
        {
            get { return _isPresented; }
            set
            {
                _isPresented = value;
                NotifyOfPropertyChange(() => IsPresented);
            }
        }

        public MeViewModel MeViewModel { get; set; }
        public MainMenuViewModel MainMenuViewModel { get; set; }

        public HomeViewModel(
            MeViewModel meViewModel,
            NewsViewModel newsViewModel,
            MainMenuViewModel mainMenuViewModel)
        {
            _newsViewModel = newsViewModel;

            this.MeViewModel = meViewModel;
            this.MeViewModel.ConductWith(this);

            this.MainMenuViewModel = mainMenuViewModel;
            this.MainMenuViewModel.ConductWith(this);
            this.MainMenuViewModel.OnClose += (s, e) => IsPresented = false;
        }
        protected override Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Runs on every activation, not only the first, so unread news is checked again each
            // time the home screen becomes active.
            _newsViewModel.CheckForUnreadNewsItems();

            return base.OnActivateAsync(cancellationToken);
        }
    }
}
