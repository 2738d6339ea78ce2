/*
 * Drives the challenge, custom-challenge, subscription and event-planner screens end to end
 * through the shared AppFixture. Each test checks both what the view models show and what the
 * server keeps, read back through IValsanoApi. Tests that need an account run inside SignedIn,
 * which signs in, runs the body, then signs out and drops the challenges that sign-in brought,
 * even if the body fails. Settings changed through options screens are put back and saved, and
 * each test uses GoBack to return to where it started. Prompts are answered with app.Answer while
 * the call that raised them is still pending.
 */
using Caliburn.Micro;
using Microsoft.Maui.Controls;
using The49.Maui.BottomSheet;
using Valsano.Common;
using Valsano.Core.Api;
using Valsano.Core.Framework;
using Valsano.Core.Managers;
using Valsano.Core.Models.Requests;
using Valsano.Tests.TestSupport;
using Valsano.ViewModels;

namespace Valsano.Tests.App;

[Collection("App")]
public class ChallengeTests(AppFixture app)
{
    private INavigator Navigator => app.Container.GetInstance<INavigator>();

    private IValsanoChallengeManager Challenges => app.Container.GetInstance<IValsanoChallengeManager>();

    private IValsanoSettingsManager Settings => app.Container.GetInstance<IValsanoSettingsManager>();

    /// <summary>
    /// Fails the test unless the top page binds to a T, and returns that view model.
    /// </summary>
    private T OnTop<T>() => Assert.IsType<T>(app.TopPage.BindingContext);

    /// <summary>
    /// Signs Jane in as Settings → Log In does, runs the body, then signs out and drops the
    /// challenges that signing in brought.
    /// </summary>
    private async Task SignedIn(Func<IValsanoUserManager, Task> body)
    {
        var users = app.Container.GetInstance<IValsanoUserManager>();
        // Ids present before signing in, so the cleanup removes only the challenges that sign-in
        // and the body added.
        var kept = Challenges.CustomChallenges.Select(x => x.Id).ToList();
        await Navigator.NavigateToSignIn();
        var signIn = OnTop<SignInViewModel>();
        signIn.Email = "jane@example.com";
        signIn.Password = "valsano-jane";
        await signIn.SignIn();
        // The try begins only after sign-in has succeeded, so a failed sign-in never reaches the
        // sign-out.
        Assert.True(users.UserIsSignedIn());
        try
        {
            await body(users);
        }
        finally
        {
            // Runs even if the body throws, so a failing test leaves later tests signed out.
            await users.SignUserOut();
            // ToList takes a snapshot of the new ids before RemoveCustomChallenge changes
            // CustomChallenges.
            foreach (var id in Challenges.CustomChallenges.Select(x => x.Id).Except(kept).ToList())
            {
                Challenges.RemoveCustomChallenge(id);
            }
        }
    }

    [Fact]
    public async Task TheRunnersChallengesShowTheirProgressFollowTheOptionsAndOpenWithTheirMap()
    {
        // Me builds the active runner's challenges on the same manager when it reloads; a runner
        // waits for it, as the phone's one UI thread would.
        await AppFixture.Until(() => app.TopPage.BindingContext is MeViewModel { IsLoading: false });
        await Navigator.NavigateToProfile("Jane Smith", "100001");
        // The top page is a tab of the profile, so the profile view model is the binding context
        // of its parent page.
        var profile = Assert.IsType<ProfileViewModel>(((Page)app.TopPage.Parent).BindingContext);
        var tab = profile.Items.OfType<ProfileChallengeViewModel>().Single();
        await profile.ActivateItemAsync(tab);
        await AppFixture.Until(() => tab.Challenges.Any(x => x.Name == "Tourist"));
        // Pulled down once more, as a runner would if work left over from another screen had
        // rebuilt the shared challenges under the first load.
        await profile.LoadProfile(false);
        await AppFixture.Until(() => tab.Challenges.Any(x => x.Name == "Tourist"));
        // 4 of 20 is 20%; with junior events and junior volunteering turned off below, it becomes
        // 3 of 20, which is 15%.
        Assert.Equal("4 of 20 | 20%", tab.Challenges.Single(x => x.Name == "Tourist").Progress);

        await tab.NavigateToSettings();
        var options = OnTop<ChallengeOptionsViewModel>();
        options.IncludeJuniorValsanos = false;
        options.IncludeJuniorVolunteering = false;
        await Navigator.GoBack();
        // Back on the profile, the tab builds its challenges again with the options.
        await AppFixture.Until(() => tab.Challenges.Any(x => x.Name == "Tourist" && x.Progress == "3 of 20 | 15%"));
        // The options go back on in the shared settings and are saved; the tab has already
        // rebuilt, so the check below still sees 3 of 20.
        Settings.Settings.ChallengeSettings.IncludeJuniorValsanos = Settings.Settings.ChallengeSettings.IncludeJuniorVolunteering = true;
        Settings.Save();
        Assert.Equal("3 of 20 | 15%", tab.Challenges.Single(x => x.Name == "Tourist").Progress);

        tab.SelectedChallenge = tab.Challenges.Single(x => x.Name == "Alphabeteer");
        await tab.NavigateToChallenge();
        var challenge = OnTop<ChallengeViewModel>();
        // The first item that can find events; selecting it raises a choice, and the find action
        // opens the map.
        challenge.SelectedChallengeItem = challenge.VisibleChallengeItems.First(x => x.CanFindEvents);
        var finding = challenge.SelectionChanged();
        await app.Answer("Find events for this item");
        await finding;
        Assert.IsType<MapViewModel>(app.TopPage.BindingContext);
        // The three GoBacks close the map, the challenge and the profile.
        await Navigator.GoBack();
        await Navigator.GoBack();
        await Navigator.GoBack();
    }

    [Fact]
    public async Task ACustomChallengeIsRefusedWithoutItemsThenCreatedEditedAndDeletedOnTheServer()
    {
        var api = app.Container.GetInstance<IValsanoApi>();
        await SignedIn(async users =>
        {
            await Navigator.NavigateToCustomChallengeType();
            var type = OnTop<CustomChallengeTypeViewModel>();
            type.SelectedChallengeType = type.ChallengeTypes.Single(x => x.Type == CustomChallengeType.Custom);
            await type.ChallengeTypeSelected();
            var items = OnTop<CustomChallengeItemsViewModel>();
            items.Name = "Two parks";
            items.Description = "Parks near home";
            // Done with no items raises a prompt; after "Ok" the items page must still be on top.
            items.DoneCommand.Execute(null);
            await app.Answer("Ok");
            Assert.Same(items, app.TopPage.BindingContext);

            items.AddChallengeItem();
            // Adding an item opens a bottom sheet, where a name-contains item with the value
            // "Park" is built.
            var item = Assert.IsType<CustomChallengeItemViewModel>(BottomSheet.Current!.BindingContext);
            item.SelectedChallengeType = item.ChallengeItemTypes.Single(x => x.Type == ChallengeItemType.NameContains);
            item.SelectedTypeChanged();
            item.Value = "Park";
            item.AddItem();
            // The item reaches the list asynchronously, so the test waits for it before pressing
            // Done.
            await AppFixture.Until(() => items.Items.Count == 1);
            items.DoneCommand.Execute(null);
            // Done now saves the challenge and returns to the type page, which GoBack closes.
            await AppFixture.Until(() => app.TopPage.BindingContext is CustomChallengeTypeViewModel);
            await Navigator.GoBack();
            var created = Challenges.CustomChallenges.Single(x => x.Name == "Two parks");
            // The server's copy must hold the one item with the value "Park".
            Assert.Equal("Park", (await api.GetChallenge(created.Id, users.AuthenticatedUser.Id)).Data.Items.Single().Value);

            // A single run at an event whose name contains "Park" completes the one item: 1 of 1,
            // 100%.
            var runner = new RunnerBuilder().Run("bushy", "Bushy Park", "2024-01-06").Build();
            Challenges.BuildCustomChallenge(runner, created);
            await Navigator.NavigateToChallenge(runner);
            var challenge = OnTop<ChallengeViewModel>();
            Assert.Equal("1 of 1 | 100%", challenge.Progress);
            challenge.MoreCommand.Execute(null);
            // The More menu is answered with "Edit", which opens the items page again.
            await app.Answer("Edit");
            await AppFixture.Until(() => app.TopPage.BindingContext is CustomChallengeItemsViewModel);
            var edit = OnTop<CustomChallengeItemsViewModel>();
            edit.Name = "Two parks edited";
            edit.DoneCommand.Execute(null);
            await AppFixture.Until(() => app.TopPage.BindingContext == challenge);
            var edited = (await api.GetChallenge(created.Id, users.AuthenticatedUser.Id)).Data;
            // After one edit the server keeps the new name and version 2.
            Assert.Equal(("Two parks edited", 2), (edited.Name, edited.Version));

            challenge.MoreCommand.Execute(null);
            // "Delete" and then the confirmation; afterwards the challenge is gone from the
            // manager, and the server's lookup no longer succeeds.
            await app.Answer("Delete");
            await app.Answer("Yes");
            await AppFixture.Until(() => app.TopPage.BindingContext != challenge);
            Assert.DoesNotContain(Challenges.CustomChallenges, x => x.Id == created.Id);
            Assert.False((await api.GetChallenge(created.Id, users.AuthenticatedUser.Id)).Success);
        });
    }

    [Fact]
    public async Task FindingAChallengeSearchesThenSubscribesAndUnsubscribes()
    {
        var api = app.Container.GetInstance<IValsanoApi>();
        await SignedIn(async users =>
        {
            await Navigator.NavigateToFindChallenge();
            var find = OnTop<FindChallengeViewModel>();
            await AppFixture.Until(() => !find.IsLoading);
            Assert.True(find.Challenges.Count > 1);

            // Opens the search-and-filters sheet, runs the query and waits for the list to finish
            // loading.
            async Task Search(string query)
            {
                find.NavigateToSearchAndFilters();
                var options = Assert.IsType<FindChallengeOptionsViewModel>(BottomSheet.Current!.BindingContext);
                options.SearchQuery = query;
                options.Search();
                await AppFixture.Until(() => !find.IsLoading);
            }

            await Search("no such challenge");
            // A query that matches nothing sets NoData.
            Assert.True(find.NoData);
            await Search("volunteer");
            // The "volunteer" query must match exactly one challenge, whose details page then
            // opens.
            find.SelectedChallenge = Assert.Single(find.Challenges);
            await find.ChallengeSelected();
            var details = OnTop<SubscribeToChallengeViewModel>();
            Assert.Equal("Volunteering Only", Assert.Single(details.Tags).Label);

            // Reads the account's subscriptions from the server, not from the phone.
            async Task<bool> Subscribed() => (await api.GetSubscribedChallenges(users.AuthenticatedUser.Id)).Data.Any(x => x.Name == "Volunteer Variety");
            // Subscribing must add the challenge both on the phone and on the server, and switch
            // the page to offer unsubscribing.
            await details.Subscribe();
            Assert.True(details.CanUnsubscribe);
            Assert.Contains(Challenges.CustomChallenges, x => x.Name == "Volunteer Variety");
            Assert.True(await Subscribed());
            // The subscribed challenge's items are role ids; Jane has been a timekeeper, a marshal and a barcode scanner.
            await Navigator.NavigateToProfile("Jane Smith", "100001");
            var profile = Assert.IsType<ProfileViewModel>(((Page)app.TopPage.Parent).BindingContext);
            var tab = profile.Items.OfType<ProfileChallengeViewModel>().Single();
            await profile.ActivateItemAsync(tab);
            await AppFixture.Until(() => tab.Challenges.Any(x => x.Name == "Volunteer Variety"));
            // 3 of 3: each of the three role items is met.
            Assert.Equal("3 of 3 | 100%", tab.Challenges.Single(x => x.Name == "Volunteer Variety").Progress);
            await Navigator.GoBack();
            // Unsubscribing must remove the challenge from both places; the two GoBacks then close
            // the details and find pages.
            await details.Unsubscribe();
            Assert.DoesNotContain(Challenges.CustomChallenges, x => x.Name == "Volunteer Variety");
            Assert.False(await Subscribed());
            await Navigator.GoBack();
            await Navigator.GoBack();
        });
    }

    [Fact]
    public async Task ThePlannerPlansAnEventWithANoteSyncsItAndOpensItsCoursePage()
    {
        var api = app.Container.GetInstance<IValsanoApi>();
        await SignedIn(async users =>
        {
            // The planner is opened from the flyout menu's selection, not through the navigator.
            var menu = Assert.IsType<MainMenuViewModel>(((FlyoutPage)app.Window.Page!).Flyout.BindingContext);
            menu.SelectedScreen = menu.Items.Single(x => x.DisplayName == "Planner");
            await AppFixture.Until(() => app.TopPage.BindingContext is EventPlannerViewModel);
            var planner = OnTop<EventPlannerViewModel>();
            await AppFixture.Until(() => !planner.IsLoading);
            // With the default settings no plain Sunday is listed; only Sundays that are special
            // events may appear.
            Assert.DoesNotContain(planner.Items, x => x.Date.DayOfWeek == DayOfWeek.Sunday && !x.IsSpecialEvent);
            planner.SettingsCommand.Execute(null);
            await AppFixture.Until(() => app.TopPage.BindingContext is EventPlannerOptionsViewModel);
            OnTop<EventPlannerOptionsViewModel>().IncludeSundays = true;
            await Navigator.GoBack();
            // Put back after leaving the options, by which time the planner already lists Sundays.
            Settings.Settings.EventPlannerSettings.IncludeSundays = false;
            Settings.Save();
            Assert.Contains(planner.Items, x => x.Date.DayOfWeek == DayOfWeek.Sunday && !x.IsSpecialEvent);
            // The first Saturday's date, which Choose uses to pick the same item each time.
            var date = planner.Items.First(x => x.Date.DayOfWeek == DayOfWeek.Saturday).Date;

            await planner.NavigateToNotes();
            var notes = OnTop<NotesViewModel>();
            // The note's earlier content, saved back once the check is done.
            var kept = notes.Content;
            notes.Content = "Bring the buggy";
            await notes.Save();
            Assert.Same(planner, app.TopPage.BindingContext);
            await planner.NavigateToNotes();
            Assert.Equal("Bring the buggy", OnTop<NotesViewModel>().Content);
            OnTop<NotesViewModel>().Content = kept;
            await OnTop<NotesViewModel>().Save();

            // Selects the item on the chosen date, answers the prompts it raises in the given
            // order, then waits for the selection to finish.
            async Task Choose(params string[] answers)
            {
                planner.SelectedItem = planner.Items.Single(x => x.Date == date);
                var choosing = planner.ItemSelected();
                foreach (var answer in answers)
                {
                    await app.Answer(answer);
                }
                await choosing;
            }

            // "Choose Event" then "List" opens the event search; picking the park and answering
            // "Select" sets the item's event.
            await Choose("Choose Event", "List");
            var search = OnTop<SearchValsanosViewModel>();
            search.SelectedResult = search.Valsanos.FilteredItems.Single(x => x.ShortName == "Bushy Park");
            var selecting = search.ResultSelected();
            await app.Answer("Select");
            await selecting;
            // "Notes" followed by the text sets the item's note.
            await Choose("Notes", "Run with Tom");
            Assert.Equal(("Bushy Park", "Run with Tom"), (planner.Items.Single(x => x.Date == date).EventShortName, planner.Items.Single(x => x.Date == date).Notes));

            await Choose("View");
            Assert.Equal("Bushy Park", OnTop<CourseViewModel>().DisplayName);
            await Navigator.GoBack();
            // Leaving the planner synced it without waiting; the server answers with what it keeps.
            async Task<string> Synced() => (await api.SyncEventPlanner(users.AuthenticatedUser.Id, new SyncEventPlannerRequest { Items = new() }))
                .Data.Items.SingleOrDefault(x => x.Date.Date == date.Date)?.Notes;
            // At most 50 polls, 100 ms apart (about five seconds), because the sync on leaving the
            // planner was not awaited.
            for (var i = 0; i < 50 && await Synced() == null; i++)
            {
                await Task.Delay(100);
            }
            Assert.Equal("Run with Tom", await Synced());

            // "Remove" clears the planned item, so later runs find that date empty.
            await Choose("Remove");
            await Navigator.GoBack();
        });
    }

    [Fact]
    public async Task AVolunteerRoleItemIsDoneOnlyByVolunteeringInThatRole()
    {
        async Task<CustomChallengeItem> Role(string name)
        {
            // The sheet is resolved from the container and set up directly, without navigating to
            // it.
            var sheet = app.Container.GetInstance<CustomChallengeItemViewModel>();
            sheet.Initialise(new CustomChallengeItem(), CustomChallengeType.Custom);
            sheet.SelectedChallengeType = sheet.ChallengeItemTypes.Single(x => x.Type == ChallengeItemType.VolunteerRole);
            sheet.SelectedTypeChanged();
            // The role is picked from a list prompt answered with its name, and AddItem then fills
            // Item.
            var choosing = sheet.ShowSelection();
            await app.Answer(name);
            await choosing;
            sheet.AddItem();
            return sheet.Item!;
        }

        var jane = (await app.Container.GetInstance<IFeedManager>().GetValsanoner("100001")).Data;
        var items = new List<CustomChallengeItem> { await Role("Finish Tokens"), await Role("Pacer (5k only)") };
        // Builds the challenge for the fetched runner; SelectedChallenge then holds its items in
        // the order given.
        Challenges.BuildCustomChallenge(jane, new CustomChallenge { Id = "roles", Name = "Roles", Type = CustomChallengeType.Custom, Items = items, CountryFilter = new(), LimitToEventTypes = new() });

        // Jane has given out finish tokens seven times and never paced.
        Assert.Equal(new[] { true, false }, Challenges.SelectedChallenge.Items.Select(x => x.IsComplete));
    }

    /// <summary>
    /// Each case gives an item type, a value and whether AddItem must accept it: "**:36" and
    /// "29/02" are accepted, while "12:60" and "outandback" are refused.
    /// </summary>
    [Theory]
    [InlineData(ChallengeItemType.TimeEquals, "**:36", true)]
    [InlineData(ChallengeItemType.TimeEquals, "12:60", false)]
    [InlineData(ChallengeItemType.DateEquals, "29/02", true)]
    [InlineData(ChallengeItemType.NumberOfLaps, "outandback", false)]
    public async Task AChallengeItemIsAddedOnlyWithAValueInItsTypesFormat(ChallengeItemType type, string value, bool added)
    {
        var sheet = app.Container.GetInstance<CustomChallengeItemViewModel>();
        sheet.Initialise(new CustomChallengeItem(), CustomChallengeType.Custom);
        sheet.SelectedChallengeType = sheet.ChallengeItemTypes.Single(x => x.Type == type);
        sheet.SelectedTypeChanged();
        sheet.Value = value;
        sheet.AddItem();
        // A refused value raises a prompt answered with "Ok" and leaves Item.Value null; an
        // accepted value is stored exactly as typed.
        if (!added)
        {
            await app.Answer("Ok");
        }

        Assert.Equal(added ? value : null, sheet.Item!.Value);
    }

    [Fact]
    public async Task ASyncKeepsChallengesMadeOnThePhoneAndDropsSubscriptionsTheServerNoLongerHas()
    {
        var guest = app.Container.GetInstance<IValsanoUserManager>().AuthenticatedUser.Id;
        Challenges.AddOrUpdateCustomChallenge(new CustomChallenge { Id = "made-here", Name = "Made here" });
        // A subscription that the server does not have, next to a challenge made only on the
        // phone.
        Challenges.AddOrUpdateCustomChallenge(new CustomChallenge { Id = "gone", Name = "Gone", IsSubscribed = true });

        // After the sync the subscription must be gone and the local challenge kept; the local one
        // is then removed so later tests don't see it.
        Assert.True((await Challenges.SyncChallenges(guest, true)).Success);

        Assert.DoesNotContain(Challenges.CustomChallenges, x => x.Id == "gone");
        Assert.Contains(Challenges.CustomChallenges, x => x.Id == "made-here");
        Challenges.RemoveCustomChallenge("made-here");
    }
}
