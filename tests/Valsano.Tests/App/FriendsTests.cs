/*
 * Covers the friends feed, managing friends, comparing two runners, clubs, leagues, and two limits
 * checked without navigation. Screen tests navigate with INavigator, read the view model bound to
 * app.TopPage, and answer choice dialogs by starting the call, passing the option to app.Answer,
 * and then awaiting the call. AsJane makes Jane the active runner for a job and afterwards removes
 * every runner saved during it. The clubs test restores the saved clubs and their IsActive flags
 * and saves the settings. Choose and League wrap the friend-option and league-opening steps used
 * several times.
 */
using Caliburn.Micro;
using Microsoft.Maui.Controls;
using The49.Maui.BottomSheet;
using Valsano.Common;
using Valsano.Core.Framework;
using Valsano.Core.Managers;
using Valsano.Host;
using Valsano.Models;
using Valsano.Tests.TestSupport;
using Valsano.ViewModels;
using Valsano.Views;

namespace Valsano.Tests.App;

[Collection("App")]
public class FriendsTests(AppFixture app)
{
    private INavigator Navigator => app.Container.GetInstance<INavigator>();

    private IValsanoUserManager Users => app.Container.GetInstance<IValsanoUserManager>();

    [Fact]
    public async Task TheFeedShowsFollowedFriendsRunsAndManageFriendsFollowsExcludesAndRemovesThem()
    {
        await AsJane(async () =>
        {
            // Emily is saved without the flag Jane gets, so she joins the friends list as a friend
            // rather than becoming the active runner.
            Users.AddUser("Emily Clarke", "100005", false);
            await Navigator.NavigateToManageFriends();
            var manage = Assert.IsType<ManageFriendsViewModel>(app.TopPage.BindingContext);
            await manage.AddFriend();
            var search = Assert.IsType<UsersViewModel>(app.TopPage.BindingContext);
            search.BarcodeOrName = "100004";
            await search.SearchUser();
            // The barcode search must return exactly one runner, and choosing that runner saves
            // them as a friend.
            await search.UserChosen(Assert.Single(search.SearchResults));
            await Choose(manage, "100005", "Exclude From Feed");
            Assert.False(Users.Users.Single(x => x.Barcode == "100005").IsIncludedInFeed);
            await Navigator.GoBack();

            await Navigator.NavigateByType(typeof(FriendsViewModel));
            var friends = Assert.IsType<FriendsViewModel>(app.TopPage.BindingContext);
            await friends.LoadFriendsResults();
            var runs = friends.RecentValsanos.SelectMany(x => x.Events).ToList();
            Assert.Contains(runs, x => x.AthleteName == "Oliver Jones");
            // Emily was excluded above, so none of her runs may reach the feed.
            Assert.DoesNotContain(runs, x => x.AthleteName == "Emily Clarke");
            // The feed's day groups must already be ordered newest date first.
            Assert.Equal(friends.RecentValsanos.Select(x => x.Date).OrderDescending(), friends.RecentValsanos.Select(x => x.Date));

            var opening = friends.ResultSelected(runs.First(x => x.AthleteName == "Oliver Jones" && x.EventType == EventType.Valsano));
            await app.Answer("Result Analysis");
            await opening;
            var summary = Assert.IsType<ResultSummaryViewModel>(app.TopPage.BindingContext);
            await AppFixture.Until(() => !summary.IsLoading);
            Assert.Equal("Oliver Jones", summary.AtheleteName);
            await Navigator.GoBack();

            // The command does not return a task, so the test waits until the manage screen is on
            // top.
            friends.ManageFriendsCommand.Execute(null);
            await AppFixture.Until(() => app.TopPage.BindingContext is ManageFriendsViewModel);
            manage = Assert.IsType<ManageFriendsViewModel>(app.TopPage.BindingContext);
            await Choose(manage, "100005", "Remove");
            Assert.DoesNotContain(manage.Friends.Items, x => x.Barcode == "100005");
            Assert.False(Users.UserExists("100005"));
            await Navigator.GoBack();
            // The first GoBack leaves Manage Friends and the second leaves the feed.
            await Navigator.GoBack();
        });
    }

    [Fact]
    public async Task CompareShowsTheSummaryRecentRunsAndChallengesOfTwoRunners()
    {
        await AsJane(async () =>
        {
            await Navigator.NavigateToCompare("100002");
            // The compare view model sits on the top page's parent, which holds the three tabs.
            var compare = Assert.IsType<CompareViewModel>(((Page)app.TopPage.Parent).BindingContext);
            var summary = compare.Items.OfType<CompareSummaryViewModel>().Single();
            var recent = compare.Items.OfType<CompareRecentViewModel>().Single();
            var challenges = compare.Items.OfType<CompareChallengesViewModel>().Single();
            await AppFixture.Until(() => summary.AnySummaries && challenges.AnyChallenges);
            await Navigator.GoBack();

            var total = summary.Comparisons.Single(x => x.Name == "Total valsanos");
            Assert.Equal(("Jane Smith", "Tom Brown", "57", "51"), (summary.YourName, summary.TheirName, total.Yours, total.Theirs));
            Assert.Equal("52 events together", recent.EventsTogether);
            Assert.True(recent.Comparisons.Count > 1);
            Assert.Contains(challenges.Challenges, x => x.Name == "Tourist");
        });
    }

    [Fact]
    public async Task ClubsShowTheChosenClubsWeekAfterFindingAndManagingClubs()
    {
        var settings = app.Container.GetInstance<IValsanoSettingsManager>();
        // Each club is kept together with its IsActive flag, because the test can change flags on
        // these same objects before the finally block puts them back.
        var saved = settings.Settings.ValsanoClubs.Select(x => (Club: x, x.IsActive)).ToList();
        try
        {
            await Navigator.NavigateByType(typeof(ClubsViewModel));
            var clubs = Assert.IsType<ClubsViewModel>(app.TopPage.BindingContext);
            await AppFixture.Until(() => !clubs.IsLoading);
            // Opens a bottom sheet at once, so its date picker is readable straight away.
            clubs.SelectDate();
            var picker = Assert.IsType<DatePickerViewModel>(BottomSheet.Current!.BindingContext);
            picker.SelectedDate = new DateTime(2026, 12, 12);
            picker.DateSelectedCommand.Execute(null);

            clubs.SettingsCommand.Execute(null);
            await AppFixture.Until(() => app.TopPage.BindingContext is ManageClubsViewModel);
            var manage = Assert.IsType<ManageClubsViewModel>(app.TopPage.BindingContext);
            foreach (var name in new[] { "Bushy Park Striders", "Serpentine RC" })
            {
                await manage.AddClub();
                var find = Assert.IsType<FindClubViewModel>(app.TopPage.BindingContext);
                // An unknown name is searched first to check the empty result. The real name must
                // then give exactly one club, which is chosen.
                find.ClubName = "Nowhere " + name;
                await find.SearchClub();
                Assert.True(find.NoResults);
                find.ClubName = name;
                await find.SearchClub();
                await find.ClubChosen(Assert.Single(find.SearchResults));
            }

            manage.SelectedClub = manage.Clubs.Single(x => x.Name == "Bushy Park Striders");
            var removing = manage.ClubSelected();
            await app.Answer("Remove");
            await removing;
            // After Bushy Park Striders is removed, Serpentine RC must be the only active club
            // left.
            Assert.Equal("Serpentine RC", Assert.Single(settings.Settings.ValsanoClubs, x => x.IsActive).Name);
            Assert.DoesNotContain(settings.Settings.ValsanoClubs, x => x.Name == "Bushy Park Striders");
            await Navigator.GoBack();

            await AppFixture.Until(() => !clubs.IsLoading && clubs.ClubResults.Items.Any());
            Assert.Equal("3 club members at 2 events", clubs.MetaDescription);
            clubs.SearchQuery = "Tom";
            // The outer Single expects one event group and the inner Single expects one member in
            // it.
            Assert.Equal("Tom Brown", Assert.Single(Assert.Single(clubs.ClubResults.FilteredItems)).Name);
            await Navigator.GoBack();
        }
        finally
        {
            settings.Settings.ValsanoClubs.Clear();
            foreach (var (club, isActive) in saved)
            {
                club.IsActive = isActive;
                settings.Settings.ValsanoClubs.Add(club);
            }
            // Saving stores the restored club list, not just the in-memory settings.
            settings.Save();
        }
    }

    [Fact]
    public async Task LeaguesAreCreatedJoinedByCodeShownAsATableAndLeft()
    {
        var leagues = app.Container.GetInstance<ILeagueManager>();
        // Leagues need a signed-in user, so nothing starts until authorisation has finished.
        await AppFixture.Until(() => Users.UserIsAuthorised());
        await AsJane(async () =>
        {
            await Navigator.NavigateByType(typeof(LeaguesViewModel));
            var list = Assert.IsType<LeaguesViewModel>(app.TopPage.BindingContext);
            var adding = list.AddLeague();
            await app.Answer("Create a new league");
            await adding;
            var create = Assert.IsType<CreateLeagueViewModel>(app.TopPage.BindingContext);
            create.HelpCommand.Execute(null);
            await AppFixture.Until(() => app.TopPage is LeaguesHelpView);
            var help = Display.Draw(app.Window).Text;
            await Navigator.GoBack();
            Assert.Contains("How do I join a private league?", help);
            // With no name set, creating shows an alert answered with Ok, and the create screen
            // stays on top.
            var refused = create.CreateLeague();
            await app.Answer("Ok");
            await refused;
            Assert.Same(create, app.TopPage.BindingContext);
            create.Name = "Test Striders";
            await create.CreateLeague();
            var created = Assert.Single(list.Leagues, x => x.Name == "Test Striders");

            await Navigator.NavigateToJoinLeague();
            var join = Assert.IsType<JoinLeagueViewModel>(app.TopPage.BindingContext);
            join.Code = "NOSUCHLEAGUE";
            // An unknown code leaves the join screen on top without an alert, which is why no
            // answer is given.
            await join.JoinLeague();
            Assert.Same(join, app.TopPage.BindingContext);
            join.Code = created.Id;
            // Joining the league just created shows an alert instead of adding it a second time.
            var already = join.JoinLeague();
            await app.Answer("Ok");
            await already;
            join.Code = "NEWYEARKICK7";
            await join.JoinLeague();
            Assert.Contains(list.Leagues, x => x.Id == "NEWYEARKICK7");

            var table = await League("BUSHYWINTER1");
            Assert.Equal(new[] { 1, 2, 3, 4 }, table.League.Players.Select(x => x.Position));
            table.SelectedPlayer = table.League.Players.Single(x => x.Name == "Tom Brown");
            var choosing = table.PlayerSelected();
            await app.Answer("Compare");
            await choosing;
            var compare = Assert.IsType<CompareViewModel>(((Page)app.TopPage.Parent).BindingContext);
            await AppFixture.Until(() => compare.Items.OfType<CompareSummaryViewModel>().Single().AnySummaries);
            // The first GoBack leaves the compare screen and the second leaves the league table.
            await Navigator.GoBack();
            await Navigator.GoBack();

            // Both leagues this test added are left again, each confirmed with Yes, so the shared
            // league list ends as it began.
            foreach (var code in new[] { created.Id, "NEWYEARKICK7" })
            {
                var league = await League(code);
                var leaving = league.LeaveLeague();
                await app.Answer("Yes");
                await leaving;
                await AppFixture.Until(() => !league.IsLoading);
                await Navigator.GoBack();
            }
            Assert.DoesNotContain(leagues.Leagues, x => x.Id == created.Id || x.Id == "NEWYEARKICK7");

            // Jane's account joined Bushy Winter League on another phone, so this phone's list does not hold it.
            await Navigator.NavigateToSignIn();
            var signIn = Assert.IsType<SignInViewModel>(app.TopPage.BindingContext);
            signIn.Email = "jane@example.com";
            signIn.Password = "valsano-jane";
            // Signing in makes the account's leagues reachable, including Bushy Winter League,
            // which this phone never joined.
            await signIn.SignIn();
            var bushy = await League("BUSHYWINTER1");
            var leavingBushy = bushy.LeaveLeague();
            await app.Answer("Yes");
            await leavingBushy;
            await AppFixture.Until(() => !bushy.IsLoading);
            // After leaving, the table offers joining again.
            Assert.True(bushy.CanJoinLeague);
            await Navigator.GoBack();
            // Signing out after leaving puts the account back to signed out for later tests.
            await Users.SignUserOut();
            await Navigator.GoBack();
        });
    }

    [Fact]
    public void TheFeedTakesAtMostFifteenFriends()
    {
        // The manager is built directly on harness storage, with null for its other two
        // dependencies, so no screen or container is involved.
        var users = new ValsanoUserManager(new CoreHarness().Storage, null, null);
        for (var i = 1; i <= 16; i++)
        {
            users.AddUser($"Runner {i:00}", $"{i}", false);
        }

        // Sixteen runners are added, but only fifteen end up in the feed.
        Assert.Equal(15, users.Users.Count(x => x.IsIncludedInFeed));
        // Including runner 16 is refused while fifteen are already in. Excluding runner 1 frees a
        // place, and the same request for runner 16 then succeeds.
        Assert.False(users.ToggleIncludedInFeed("16", true));
        Assert.True(users.ToggleIncludedInFeed("1", false));
        Assert.True(users.ToggleIncludedInFeed("16", true));
    }

    [Fact]
    public void SearchingClubResultsKeepsMatchingMembersIgnoringAccentsAndAnEmptySearchRestoresThem()
    {
        var clubs = app.Container.GetInstance<ClubsViewModel>();
        var bushy = new ClubEventGroup(new[] { new ValsanoClubMemberResult { Name = "Zoë Adams" }, new ValsanoClubMemberResult { Name = "Tom Brown" } });
        // Two groups: bushy holds Zoë Adams and Tom Brown, and the second holds Jane Smith.
        clubs.ClubResults.Items = new List<ClubEventGroup> { bushy, new(new[] { new ValsanoClubMemberResult { Name = "Jane Smith" } }) };

        // "zoe" must match "Zoë Adams" even though the query has no accent. Only the bushy group,
        // with that one member, is kept.
        clubs.SearchQuery = "zoe";
        Assert.Equal("Zoë Adams", Assert.Single(Assert.Single(clubs.ClubResults.FilteredItems)).Name);
        Assert.False(clubs.NoResults);

        clubs.SearchQuery = string.Empty;
        Assert.Equal(2, clubs.ClubResults.FilteredItems.Count);
        // Clearing the search brings back both groups, and the bushy group object still has both
        // members, so the filter did not take members out of it.
        Assert.Equal(2, bushy.Count);
    }

    /// <summary>
    /// Runs the job with Jane Smith active, then removes the runners it saved and makes the runner
    /// who was active before active again.
    /// </summary>
    private async Task AsJane(Func<Task> job)
    {
        var before = Users.ActiveUser;
        var saved = Users.Users.Select(x => x.Barcode).ToList();
        Users.AddUser("Jane Smith", "100001", true);
        try
        {
            await job();
        }
        finally
        {
            // Me, on top again, reloads for the active runner: it must be done before the runners change.
            await AppFixture.Until(() => app.TopPage.BindingContext is not MeViewModel { IsLoading: true });
            // Every runner saved during the job is removed, including friends added by search. The
            // ToList copy is needed because RemoveUser changes the list being walked.
            foreach (var added in Users.Users.Where(x => !saved.Contains(x.Barcode)).ToList())
            {
                Users.RemoveUser(added.Barcode);
            }
            if (before != null)
            {
                Users.AddUser(before.Name, before.Barcode, true);
            }
            app.Container.GetInstance<IValsanoSessionManager>().ClearSession();
        }
    }

    private async Task Choose(ManageFriendsViewModel manage, string barcode, string option)
    {
        manage.SelectedFriend = manage.Friends.Items.Single(x => x.Barcode == barcode);
        // FriendSelected waits for the option dialog, so its task is started, the option is
        // answered, and only then is the task awaited.
        var choosing = manage.FriendSelected();
        await app.Answer(option);
        await choosing;
    }

    private async Task<LeagueViewModel> League(string code)
    {
        // The code is passed for both arguments.
        await Navigator.NavigateToLeague(code, code);
        var league = Assert.IsType<LeagueViewModel>(app.TopPage.BindingContext);
        // Waits until loading has stopped and the league has been filled in.
        await AppFixture.Until(() => !league.IsLoading && league.League != null);
        return league;
    }
}
