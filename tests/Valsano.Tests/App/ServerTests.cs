using Caliburn.Micro;
using Valsano.Common;
using Valsano.Core.Api;
using Valsano.Core.Managers;
using Valsano.Core.Models.Requests;
using Valsano.Tests.TestSupport;
using Valsano.Website;

namespace Valsano.Tests.App;

[Collection("App")]
public class ServerTests(AppFixture app)
{
    [Fact]
    public async Task TheAppsClientsReadActivitiesResultsAndAPostedReviewBack()
    {
        var api = app.Container.GetInstance<IValsanoApi>();
        var website = app.Container.GetInstance<IValsanoWebsite>();
        var userManager = app.Container.GetInstance<IValsanoUserManager>();

        var activities = await api.GetActivities("100001", DateTime.MinValue);
        Assert.True(activities.Success);
        Assert.NotEmpty(activities.Data.Runs);
        Assert.NotEmpty(activities.Data.Volunteers);

        var results = await website.GetValsanoResultsByRunNumber("bushy", 50, "https://www.valsano.org.uk");
        Assert.True(results.Success);
        var finishers = results.Data.Results.Where(x => x.ResultType != ValsanoResultType.Volunteer).ToList();
        Assert.Equal(Enumerable.Range(1, finishers.Count), finishers.Select(x => x.Position));

        var created = await userManager.CreateOrUpdateAuthenticatedUser(() => api.CreateUser(new CreateUserRequest { Username = "tester" }), "tester");
        Assert.True(created.Success);
        var review = new Review { ValsanoId = 1, UserId = userManager.AuthenticatedUser.Id, Username = "tester", Title = "Flat and fast", Body = "Two laps of the park.", Images = new List<ReviewImage>() };
        Assert.True((await api.CreateReview(review)).Success);

        var reviews = await api.GetReviews(1, userManager.AuthenticatedUser.Id, "date");
        Assert.Contains(reviews.Data, x => x.Title == "Flat and fast" && x.UserId == userManager.AuthenticatedUser.Id);
    }

    [Fact]
    public async Task TheAccountsServiceSignsInOnlyItsOwnAccounts()
    {
        var accounts = app.Container.GetInstance<ICIApi>();

        var signedIn = await accounts.SignIn("jane@example.com", "valsano-jane");
        Assert.True(signedIn.Success);
        Assert.True((await accounts.RefreshTokens(signedIn.Data.RefreshToken)).Success);
        Assert.False((await accounts.SignIn("jane@example.com", "wrong")).Success);
    }
}
