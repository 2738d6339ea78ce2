/*
 * Boots the application. The constructor runs framework setup, which fills one shared
 * SimpleContainer in Configure, and then shows the home view model as the root. The framework's
 * lookup hooks (GetInstance, GetAllInstances, BuildUp) pass straight to that container, and
 * PrepareViewFirst adds the navigation service once a NavigationPage exists. OnStart and OnResume
 * run overlapping launch steps: an analytics event, a stored launch counter that can bring up a
 * rating prompt, and background data loading that may end in a supporter bottom sheet. Only on
 * start does it also set up App Center, add the barcode shortcut and create an anonymous user.
 */
using Caliburn.Micro;
using CommunityToolkit.Maui;
using CommunityToolkit.Maui.Alerts;
using Valsano.Core.Api;
using Valsano.Core.Factories;
using Valsano.Core.Framework;
using Valsano.Core.Loaders;
using Valsano.Core.Managers;
using Valsano.Data;
using Valsano.Framework;
using Valsano.ViewModels;
using The49.Maui.BottomSheet;

namespace Valsano
{
    public partial class App : Caliburn.Micro.Maui.MauiApplication
    {

        /// <summary>
        /// Backing field for Container. It is created lazily, and the framework hooks below use it
        /// directly, so Container must be read before any resolution happens.
        /// </summary>
        static SimpleContainer _container;

        /// <summary>
        /// Single app-wide container. On first access it registers itself as an instance, so a
        /// request for SimpleContainer returns this same object rather than a new one.
        /// </summary>
        public static SimpleContainer Container
        {
            get
            {
                if (_container == null)
                {
                    _container = new SimpleContainer();
                    _container.Instance(_container);
                }
                return _container;
            }
        }

        public App()
        {
            InitializeComponent();

            // Framework initialization runs Configure, so every registration exists before
            // HomeViewModel is resolved on the next line.
            Initialize();

            // Not awaited: the constructor returns while the root view is still being set up.
            DisplayRootViewForAsync<HomeViewModel>();

            // Subscribes to a static event, so the subscription is tied to this instance; the
            // handler below deals with instances that are no longer current.
            AppActions.OnAppAction += AppActions_OnAppAction;
        }

        /// <summary>
        /// Registration lifetimes: PerRequest builds a new object on every resolution, Singleton
        /// builds one object on first request and shares it, and Instance stores the given object
        /// as-is.
        /// </summary>
        protected override void Configure()
        {
            Container.PerRequest<HomeViewModel>();
            Container.PerRequest<MeViewModel>();
            Container.PerRequest<ValsanosViewModel>();
            Container.PerRequest<FriendsViewModel>();
            Container.PerRequest<AboutViewModel>();
            Container.PerRequest<MapViewModel>();
            Container.PerRequest<UsersViewModel>();
            Container.PerRequest<ProfileViewModel>();
            Container.PerRequest<ResultsViewModel>();
            Container.PerRequest<VolunteerViewModel>();
            Container.PerRequest<CancellationsViewModel>();
            Container.PerRequest<CourseViewModel>();
            Container.PerRequest<ProfileSummaryViewModel>();
            Container.PerRequest<ProfileRecentViewModel>();
            Container.PerRequest<ProfileEventViewModel>();
            Container.PerRequest<ProfileChallengeViewModel>();
            Container.PerRequest<ChallengeViewModel>();
            Container.PerRequest<SearchValsanosViewModel>();
            Container.PerRequest<SettingsViewModel>();
            Container.PerRequest<StatisticsViewModel>();
            Container.PerRequest<ClubsViewModel>();
            Container.PerRequest<FindClubViewModel>();
            Container.PerRequest<SpecialEventsViewModel>();
            Container.PerRequest<EventViewModel>();
            Container.PerRequest<EventSummaryViewModel>();
            Container.PerRequest<EventRecentViewModel>();
            Container.PerRequest<LineChartViewModel>();
            Container.PerRequest<NewsViewModel>();
            Container.PerRequest<NewsItemViewModel>();
            Container.PerRequest<ReviewsViewModel>();
            Container.PerRequest<WriteReviewViewModel>();
            Container.PerRequest<AuthViewModel>();
            Container.PerRequest<RecentReviewsViewModel>();
            Container.PerRequest<RunCongratsViewModel>();
            Container.PerRequest<EventHistoryViewModel>();
            Container.PerRequest<PaceCalculatorViewModel>();
            Container.PerRequest<ReviewImagesViewModel>();
            Container.PerRequest<ResultSummaryViewModel>();
            Container.PerRequest<MapOptionsViewModel>();
            Container.PerRequest<ManageFriendsViewModel>();
            Container.PerRequest<WilsonIndexViewModel>();
            Container.PerRequest<NENDYViewModel>();
            Container.PerRequest<BarcodeViewModel>();
            Container.PerRequest<CompareViewModel>();
            Container.PerRequest<CompareSummaryViewModel>();
            Container.PerRequest<CompareRecentViewModel>();
            Container.PerRequest<CompareChallengesViewModel>();
            Container.PerRequest<PBsViewModel>();
            Container.PerRequest<EventScheduleViewModel>();
            Container.PerRequest<EventPlannerViewModel>();
            Container.PerRequest<ChallengeOptionsViewModel>();
            Container.PerRequest<EventPlannerOptionsViewModel>();
            Container.PerRequest<LeaguesViewModel>();
            Container.PerRequest<CreateLeagueViewModel>();
            Container.PerRequest<JoinLeagueViewModel>();
            Container.PerRequest<LeagueViewModel>();
            Container.PerRequest<UtilitiesViewModel>();
            Container.PerRequest<CustomChallengeTypeViewModel>();
            Container.PerRequest<CustomChallengeItemsViewModel>();
            Container.PerRequest<ManageClubsViewModel>();
            Container.PerRequest<HelpViewModel>();
            Container.PerRequest<ValsanosByYearViewModel>();
            Container.PerRequest<AgeGradeViewModel>();
            Container.PerRequest<VolunteerSummaryViewModel>();
            Container.PerRequest<LeaguesHelpViewModel>();
            Container.PerRequest<ReportViewModel>();
            Container.PerRequest<EventSurveyViewModel>();
            Container.PerRequest<FinishPositionsViewModel>();
            Container.PerRequest<VolunteerRolesViewModel>();
            Container.PerRequest<TouristStreakViewModel>();
            Container.PerRequest<ExtrasViewModel>();
            Container.PerRequest<BasicMapViewModel>();
            Container.PerRequest<CandlestickChartViewModel>();
            Container.PerRequest<FindLeagueViewModel>();
            Container.PerRequest<NotesViewModel>();
            Container.PerRequest<AgeCategoryRecordsViewModel>();
            Container.PerRequest<FastestAthletesViewModel>();
            Container.PerRequest<EventAgeCategoryRecordsViewModel>();
            Container.PerRequest<EventDetailedStatisticsViewModel>();
            Container.PerRequest<EventAgeGradeRecordsViewModel>();
            Container.PerRequest<EventClubFastestAthletesViewModel>();
            Container.PerRequest<SponsorViewModel>();
            Container.PerRequest<CustomChallengeItemViewModel>();
            Container.PerRequest<DatePickerViewModel>();
            Container.PerRequest<EventOverviewViewModel>();
            Container.PerRequest<CustomChallengeHelpViewModel>();
            Container.PerRequest<SignInViewModel>();
            Container.PerRequest<CustomChallengeOptionsViewModel>();
            Container.PerRequest<FindChallengeViewModel>();
            Container.PerRequest<FindChallengeOptionsViewModel>();
            Container.PerRequest<SubscribeToChallengeViewModel>();
            Container.PerRequest<MainMenuViewModel>();
            Container.PerRequest<ManageAccountViewModel>();
            Container.PerRequest<IndexChallengeViewModel>();

            Container.PerRequest<IDialogProvider, DialogProvider>();
            Container.PerRequest<IToastProvider, ToastProvider>();
            Container.PerRequest<ISharedPrefs, SharedPrefs>();
            Container.PerRequest<IValsanoOptionsManager, ValsanoOptionsManager>();
            Container.PerRequest<INavigator, Navigator>();
            Container.PerRequest<IBottomSheetService, BottomSheetService>();
            Container.PerRequest<IAppRating, AppRating>();
            Container.PerRequest<IOrientationService, OrientationService>();
            // The website client and the core API client each have their own IRestClient
            // interface. Fully qualified names keep the two registrations apart.
            Container.PerRequest<Valsano.Website.IRestClient, Valsano.Website.RestClient>();
            Container.PerRequest<Valsano.Website.IValsanoWebsite, Valsano.Website.ValsanoWebsite>();
            Container.PerRequest<Valsano.Website.IValsanoParserFactory, Valsano.Website.ValsanoParserFactory>();
            Container.PerRequest<IRestClient, Core.Api.RestClient>();
            Container.PerRequest<IValsanoApi, ValsanoApi>();
            Container.PerRequest<ICIApi, CIApi>();
            Container.PerRequest<IAssetLoader, AssetLoader>();
            Container.PerRequest<IStorageLocation, StorageLocation>();
            // IStorage has to be registered before the settings manager below, because that
            // manager resolves its storage right away.
            Container.PerRequest<IStorage, FileStorage>();
            Container.PerRequest<IValsanoChallengeFactory, ValsanoChallengeFactory>();
            Container.PerRequest<IImageManager, ImageManager>();
            Container.PerRequest<ILocationLoader, LocationLoader>();

            // One aggregator object is shared, so every subscriber and publisher resolves the same
            // message bus.
            Container.Instance<IEventAggregator>(new EventAggregator());
            // Built eagerly with a FileStorage resolved at this point. Since IStorage is
            // PerRequest, the manager keeps its own storage object, separate from the ones handed
            // to other classes.
            Container.Instance<IValsanoSettingsManager>(new Core.Managers.ValsanoSettingsManager(Container.GetInstance<IStorage>()));
            Container.Singleton<IValsanoChallengeManager, ValsanoChallengeManager>();
            Container.Singleton<IValsanoFavouritesManager, ValsanoFavouritesManager>();
            Container.Singleton<IValsanoLocationManager, ValsanoLocationManager>();
            Container.Singleton<IValsanoUserManager, ValsanoUserManager>();
            Container.Singleton<IValsanoSessionManager, ValsanoSessionManager>();
            Container.Singleton<IFeedManager, FeedManager>();
            Container.Singleton<ISupporterManager, SupporterManager>();
            Container.Singleton<ICacheManager, CacheManager>();
            Container.Singleton<ILeagueManager, LeagueManager>();
            Container.Singleton<IEventPlannerManager, EventPlannerManager>();
            Container.Singleton<IStatsManager, StatsManager>();
            
            // Called last, once every registration is in place.
            base.Configure();
        }

        /// <summary>
        /// The static OnAppAction event can outlive an App instance. A handler on an instance that
        /// is no longer Current unhooks its own handler and returns without
        /// navigating.
        /// </summary>
        private void AppActions_OnAppAction(object? sender, AppActionEventArgs e)
        {
            if (Current != this)
            {
                // If Current is not an App at all (for example null), the check falls through and
                // the action still runs on this instance.
                if (Current is App)
                {
                    AppActions.OnAppAction -= AppActions_OnAppAction;
                    return;
                }
            }

            // The handler may be raised off the UI thread, so navigation is posted to the main
            // thread.
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                if (e.AppAction.Id == "barcode")
                {
                    // Uses the backing field directly; it has already been created through
                    // Container during Configure.
                    var navigator = _container.GetInstance<INavigator>();
                    await navigator.NavigateToBarcode(null);
                }
            });
        }
        /// <summary>
        /// Runs once the framework has its NavigationPage. The adapter is registered as an instance
        /// so that every INavigationService resolution wraps that same page.
        /// </summary>
        protected override void PrepareViewFirst(Microsoft.Maui.Controls.NavigationPage navigationPage)
        {
            Container.Instance<Caliburn.Micro.Maui.INavigationService>(new Caliburn.Micro.Maui.NavigationPageAdapter(navigationPage));
        }

        protected override void BuildUp(object instance)
        {
            _container.BuildUp(instance);
        }

        protected override IEnumerable<object> GetAllInstances(Type service)
        {
            return _container.GetAllInstances(service);
        }

        protected override object GetInstance(Type service, string key)
        {
            return _container.GetInstance(service, key);
        }

        /// <summary>
        /// App Center is started before the first analytics event is tracked. CreateUser and
        /// LoadInitialData start without waiting for each other, so data loading can begin before
        /// user creation finishes.
        /// </summary>
        protected override void OnStart()
        {
            ConfigureAppCenterReporting();
            LogSessionStart();
            IncrementLaunchCount();
            SetAppActions();
            CreateUser();
            LoadInitialData();
        }

        /// <summary>
        /// Skips App Center setup, the shortcut and user creation, which already ran in OnStart.
        /// ResumeSession starts while LoadInitialData is still awaiting its loaders.
        /// </summary>
        protected override void OnResume()
        {
            LogSessionStart();
            IncrementLaunchCount();
            LoadInitialData();
            ResumeSession();
        }

        /// <summary>
        /// async void with a catch-all: a failure when registering shortcuts is swallowed so it
        /// cannot crash startup.
        /// </summary>
        private async void SetAppActions()
        {
            try
            {
                if (AppActions.Current.IsSupported)
                {
                    await AppActions.SetAsync(new List<AppAction>
                    {
                        new AppAction("barcode", "Barcode", null, "qr_code_dark"),
                    });
                }
            }
            catch
            {
                // Not supported
            }
        }
        
        /// <summary>
        /// Turns on App Center with its Analytics and Crashes services for the platforms listed in
        /// the key string.
        /// </summary>
        void ConfigureAppCenterReporting()
        {
            Microsoft.AppCenter.AppCenter.Start("android=YOUR_ANDROID_APP_SECRET;ios=YOUR_IOS_APP_SECRET", typeof(Microsoft.AppCenter.Analytics.Analytics), typeof(Microsoft.AppCenter.Crashes.Crashes));
        }

        void LogSessionStart()
        {
            Microsoft.AppCenter.Analytics.Analytics.TrackEvent("Start", null);
        }

        /// <summary>
        /// Only when the user is not yet authorised: the manager gets a factory that resolves the
        /// API and sends an empty create-user request. Resolving inside the lambda puts off
        /// creating the API client until the manager calls it.
        /// </summary>
        void CreateUser()
        {
            var userManager = Container.GetInstance<IValsanoUserManager>();
            if (!userManager.UserIsAuthorised())
            {
                userManager.CreateOrUpdateAuthenticatedUser(() => {
                    var api = Container.GetInstance<IValsanoApi>();
                    return api.CreateUser(new Core.Models.Requests.CreateUserRequest());
                }, null);
            }
        }

        /// <summary>
        /// async void, so callers go on at once. The three loaders run one after another, event
        /// planner loading is started without awaiting, and the supporter check runs only after
        /// LoadSupporters has completed.
        /// </summary>
        async void LoadInitialData()
        {
            await Container.GetInstance<IValsanoLocationManager>().Load();
            await Container.GetInstance<ISupporterManager>().LoadSupporters();
            await Container.GetInstance<IStatsManager>().Load();
            Container.GetInstance<IEventPlannerManager>().Load(false);

            ShowSupporterMessage();
        }

        void ResumeSession()
        {
            var sessionManager = Container.GetInstance<IValsanoSessionManager>();
            sessionManager.ResumeSession();
        }

        /// <summary>
        /// The check uses the value read before the increment. A stored 10 becomes 11 and brings up
        /// the rating dialog, so it appears on the 11th, 31st and 51st counted launches. Resumes
        /// count as launches too.
        /// </summary>
        void IncrementLaunchCount()
        {
            var sharedPrefs = Container.GetInstance<ISharedPrefs>();
            var launchCount = sharedPrefs.GetAppLaunchCount();
            sharedPrefs.SetAppLaunchCount(launchCount + 1);

            if (launchCount == 10 || launchCount == 30 || launchCount == 50)
            {
                var appRating = Container.GetInstance<IAppRating>();
                appRating.ShowInAppRatingDialog();
            }
        }

        /// <summary>
        /// Reads the count after IncrementLaunchCount has stored it.
        /// </summary>
        void ShowSupporterMessage()
        {
            var userManager = Container.GetInstance<IValsanoUserManager>();
            var activeUser = userManager.ActiveUser;

            var sharedPrefs = Container.GetInstance<ISharedPrefs>();
            var launchcount = sharedPrefs.GetAppLaunchCount();

            var supportManager = Container.GetInstance<ISupporterManager>();

            // Needs all four: a user exists, the user is not signed in, the user's barcode is not
            // a Patreon supporter, and the count is a multiple of 15. Counts 15, 30 and 45 pass;
            // 16 does not.
            if (activeUser != null && !userManager.UserIsSignedIn() && !supportManager.IsPatreon(activeUser.Barcode) && launchcount % 15 == 0)
            {
                var bottomSheetService = Container.GetInstance<IBottomSheetService>();
                bottomSheetService.Show<SponsorViewModel>();
            }
        }
    }
}
