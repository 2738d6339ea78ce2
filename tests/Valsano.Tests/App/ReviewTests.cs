/*
 * Checks reviews, news and image handling from start to finish through the shared app. Tests drive
 * the view models directly and answer prompts with app.Answer while the call that raised the
 * prompt runs as a task. Results are then read back from the server with IValsanoApi; reports are
 * read by a direct HTTP request. Picture builds small PNGs in memory for image picking, uploading
 * and resizing.
 */
using Caliburn.Micro;
using Indiko.Maui.Controls.Markdown;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using Valsano.Common;
using Valsano.Core.Api;
using Valsano.Core.Framework;
using Valsano.Core.Managers;
using Valsano.Core.Models.Requests;
using Valsano.Data;
using Valsano.Host;
using Valsano.Tests.TestSupport;
using Valsano.ViewModels;

namespace Valsano.Tests.App;

[Collection("App")]
public class ReviewTests(AppFixture app)
{
    private INavigator Navigator => app.Container.GetInstance<INavigator>();
    private IValsanoApi Api => app.Container.GetInstance<IValsanoApi>();
    private IValsanoUserManager Users => app.Container.GetInstance<IValsanoUserManager>();

    /// <summary>
    /// Encodes a new image of the given size, with its pixels left at their default, as PNG bytes;
    /// only the width and height matter to the callers.
    /// </summary>
    private static byte[] Picture(int width, int height)
    {
        using var picture = new Image<Rgba32>(width, height);
        using var bytes = new MemoryStream();
        picture.SaveAsPng(bytes);
        return bytes.ToArray();
    }

    [Fact]
    public async Task RecentAndAnEventsReviewsListInOrderPageOnAndALikeCountsOnce()
    {
        await Navigator.NavigateByType(typeof(RecentReviewsViewModel));
        var recent = await app.OnTop<RecentReviewsViewModel>(x => x.Reviews.Count > 0 && !x.IsLoading);
        // The first page holds 10 reviews.
        Assert.Equal(10, recent.Reviews.Count);
        // LoadMoreReviews appends the next page, so the wait lasts until the count passes 10 and
        // loading has stopped.
        recent.LoadMoreReviews();
        await AppFixture.Until(() => !recent.IsLoading && recent.Reviews.Count > 10);
        // Both pages together stay newest first.
        Assert.Equal(recent.Reviews.Select(x => x.CreatedDate).OrderDescending(), recent.Reviews.Select(x => x.CreatedDate));
        Assert.Contains(recent.Reviews, x => x.ValsanoShortName == "Malahide");
        await Navigator.GoBack();

        await Navigator.NavigateToReviews(1, "Bushy Park");
        var reviews = await app.OnTop<ReviewsViewModel>(x => x.Reviews.Count > 0 && !x.IsLoading);
        Assert.True(reviews.LoadMoreVisible);
        // An event's reviews open sorted by likes, most first.
        Assert.Equal(reviews.Reviews.Select(x => x.Likes).OrderDescending(), reviews.Reviews.Select(x => x.Likes));
        // The sort command raises a prompt; "Recent" reloads the reviews newest first.
        reviews.SortCommand.Execute(null);
        await app.Answer("Recent");
        await AppFixture.Until(() => !reviews.IsLoading && reviews.Reviews.Count > 0);
        Assert.Equal(reviews.Reviews.Select(x => x.CreatedDate).OrderDescending(), reviews.Reviews.Select(x => x.CreatedDate));

        // A second tap on a liked review neither counts again nor unlikes it on the server.
        var review = reviews.Reviews.First(x => !x.Liked);
        var likes = review.Likes;
        await reviews.LikeReview(review);
        await reviews.LikeReview(review);
        await Navigator.GoBack();

        Assert.Equal(likes + 1, review.Likes);
        // Reading the event's reviews back from the server shows the like was stored once and is
        // still set.
        var saved = (await Api.GetReviews(1, Users.AuthenticatedUser.Id, "date", 50)).Data.Single(x => x.ReviewId == review.ReviewId);
        Assert.True(saved.Liked);
        Assert.Equal(likes + 1, saved.Likes);
    }

    [Fact]
    public async Task AReviewIsRefusedEmptyThenWrittenWithPickedImagesUpdatedAndDeleted()
    {
        // A guest without a username: publishing asks Auth for one.
        await Users.CreateOrUpdateAuthenticatedUser(() => Api.CreateUser(new CreateUserRequest()), null);
        // Files in Pictures under the app data folder are what SelectImages picks up. They are
        // written before the writer opens and deleted once the review is published.
        var pictures = Directory.CreateDirectory(Path.Combine(FileSystem.AppDataDirectory, "Pictures")).FullName;
        File.WriteAllBytes(Path.Combine(pictures, "course.png"), Picture(40, 30));
        File.WriteAllBytes(Path.Combine(pictures, "finish.png"), Picture(30, 40));

        await Navigator.NavigateToWriteReview(4, "Fulham Palace");
        var write = await app.OnTop<WriteReviewViewModel>(x => !x.IsLoading);
        // Publishing with no title or body is refused with a message; after "Ok" the writer stays
        // on top.
        var refused = write.PublishReview();
        await app.Answer("Ok");
        await refused;
        Assert.Same(write, app.TopPage.BindingContext);

        write.Title = "Paths by the river";
        write.Body = string.Join(" ", Enumerable.Repeat("Flat paths by the river and a palace garden.", 3));
        // Both files written above are picked.
        await write.SelectImages();
        Assert.Equal(2, write.Images.Count);
        // The user has no username, so this publish opens Auth instead and nothing is sent.
        await write.PublishReview();
        var auth = await app.OnTop<AuthViewModel>(x => true);
        auth.Name = "riverrunner";
        await auth.Login();
        // After login the writer is back on top, showing the new username in its author line, and
        // publishing again asks for confirmation.
        await app.OnTop<WriteReviewViewModel>(x => !x.IsLoading && x.Author == "Publishing as riverrunner");
        var publishing = write.PublishReview();
        await app.Answer("Yes");
        await publishing;
        Directory.Delete(pictures, true);

        var created = (await Api.GetReview(4, Users.AuthenticatedUser.Id)).Data;
        // Comparing one tuple checks the title, the username and the image count in a single
        // assertion.
        Assert.Equal(("Paths by the river", "riverrunner", 2), (created.Title, created.Username, created.Images.Count()));

        await Navigator.NavigateToWriteReview(4, "Fulham Palace");
        // Opening the writer for an event the user has already reviewed loads that review, with
        // IsUpdate set.
        var update = await app.OnTop<WriteReviewViewModel>(x => x.IsUpdate && !x.IsLoading);
        update.SelectedImage = update.Images[0];
        // Tapping the selected image and answering "Ok" removes it, so only the second image is
        // kept.
        var removing = update.ImageSelected();
        await app.Answer("Ok");
        await removing;
        update.Title = "Paths by the Thames";
        var updating = update.PublishReview();
        await app.Answer("Yes");
        await updating;

        var updated = (await Api.GetReview(4, Users.AuthenticatedUser.Id)).Data;
        // The remaining image keeps the id it was created with.
        Assert.Equal(("Paths by the Thames", created.Images.Last().Id), (updated.Title, Assert.Single(updated.Images).Id));

        await Navigator.NavigateToWriteReview(4, "Fulham Palace");
        var delete = await app.OnTop<WriteReviewViewModel>(x => x.IsUpdate && !x.IsLoading);
        // After a confirmed delete the server returns no review for this user and event, and the
        // writer closes.
        var deleting = delete.DeleteReview();
        await app.Answer("Yes");
        await deleting;

        Assert.Null((await Api.GetReview(4, Users.AuthenticatedUser.Id)).Data);
        Assert.IsNotType<WriteReviewViewModel>(app.TopPage.BindingContext);
    }

    [Fact]
    public async Task AReviewsImagesOpenAndAReportIsRefusedEmptyThenPosted()
    {
        // Two new PNG images with fresh ids are posted straight through the API, so the review
        // exists before its page opens.
        var images = new[] { Picture(40, 30), Picture(30, 40) }.Select(x => new ReviewImage { Id = Guid.NewGuid().ToString(), IsNew = true, Bitmap = x, FileExtension = ".png" }).ToList();
        var posted = new Review { ValsanoId = 3, UserId = Users.AuthenticatedUser.Id, Title = "Mud and views", Body = "Muddy but fun.", Images = images };
        Assert.True((await Api.CreateReview(posted)).Success);

        await Navigator.NavigateToReviews(3, "Wimbledon Common");
        var reviews = await app.OnTop<ReviewsViewModel>(x => x.Reviews.Count > 0 && !x.IsLoading);
        // It must be the only review with images at this event, or Single fails.
        var review = reviews.Reviews.Single(x => x.HasImages);
        review.SelectedImage = review.Images.First();
        // Opening an image shows a gallery titled with the event's name, holding the posted images
        // in order.
        await reviews.ReviewImageSelected(review);
        var shown = await app.OnTop<ReviewImagesViewModel>(x => true);
        Assert.Equal("Wimbledon Common", shown.DisplayName);
        Assert.Equal(images.Select(x => x.Id), shown.Images.Select(x => x.Id));
        await Navigator.GoBack();

        // The options prompt's "Report Review" opens the report page.
        var options = reviews.ShowReviewOptions(review);
        await app.Answer("Report Review");
        await options;
        var report = await app.OnTop<ReportViewModel>(x => true);
        // A message of only spaces is refused just as an empty one would be.
        report.Message = "   ";
        var refused = report.Submit();
        await app.Answer("Ok");
        await refused;
        // The surrounding spaces are trimmed before posting, as the last assertion shows.
        report.Message = " Not about the event ";
        await report.Submit();
        await Navigator.GoBack();
        // The review is removed so that it cannot show up in later tests, while the report stays
        // on the server.
        await Api.DeleteReview(posted);

        // Reports are fetched directly from the server named by VALSANO_SERVER and unwrapped from
        // the usual API response shape.
        var kept = await new HttpClient().GetStringAsync(Environment.GetEnvironmentVariable("VALSANO_SERVER") + "/functions-host.example/api/reports");
        var reports = Newtonsoft.Json.JsonConvert.DeserializeObject<ValsanoApiResponse<List<ReportReviewRequest>>>(kept).Data;
        // The match covers the type, the review id, the poster's user id and the trimmed message.
        Assert.Contains(reports, x => (x.Type, x.ItemId, x.UserId, x.Message) == ("review", review.ReviewId, posted.UserId, "Not about the event"));
    }

    [Fact]
    public async Task NewsListsNewestFirstAnItemShowsItsMarkdownAndTheCheckOpensTheLatestUnseenItem()
    {
        await Navigator.NavigateByType(typeof(NewsViewModel));
        var news = await app.OnTop<NewsViewModel>(x => x.NewsItems.Count > 0 && !x.IsLoading);
        // News items are listed newest first.
        Assert.Equal(new[] { "Christmas and New Year runs", "Leagues are here", "Welcome to the new Valsano app" }, news.NewsItems.Select(x => x.Title));
        news.SelectedNewsItem = news.NewsItems[1];
        var item = await app.OnTop<NewsItemViewModel>(x => !x.IsLoading);
        Assert.Equal("News", item.DisplayName);
        // The item's markdown starts with its own title as a heading.
        Assert.StartsWith("# Leagues are here", app.TopPage.FindByName<MarkdownView>("MarkDown").MarkdownText);
        await Navigator.GoBack();
        // Two steps back: one from the item and one from the list.
        await Navigator.GoBack();

        var prefs = app.Container.GetInstance<ISharedPrefs>();
        // A check date of MinValue makes the check due, and marking the oldest item as seen leaves
        // newer items unseen.
        prefs.SetLastNewsCheckDate(DateTime.MinValue);
        prefs.SetLastSeenNewsItemId("news-0001");
        // The check opens the newest unseen item under the title "Latest News" and records its id
        // as seen.
        await app.Container.GetInstance<NewsViewModel>().CheckForUnreadNewsItems();
        var latest = await app.OnTop<NewsItemViewModel>(x => !x.IsLoading);
        await Navigator.GoBack();

        Assert.Equal("Latest News", latest.DisplayName);
        Assert.StartsWith("# Christmas and New Year runs", latest.NewsItem);
        Assert.Equal("news-0003", prefs.GetLastSeenNewsItemId());
    }

    [Fact]
    public async Task TheNewsCheckOnlyRecordsTheFirstItemAndWaitsTwelveHoursForTheNext()
    {
        var prefs = app.Container.GetInstance<ISharedPrefs>();
        var news = app.Container.GetInstance<NewsViewModel>();
        var page = app.TopPage;
        // With no seen item on record, the first check only records the newest id and opens
        // nothing.
        prefs.SetLastNewsCheckDate(DateTime.MinValue);
        prefs.SetLastSeenNewsItemId(null);

        await news.CheckForUnreadNewsItems();
        Assert.Equal("news-0003", prefs.GetLastSeenNewsItemId());
        prefs.SetLastSeenNewsItemId("news-0001");
        // This check comes right after the first one, so it does nothing: no page opens and the
        // seen id stays at the older item, even though newer items exist.
        await news.CheckForUnreadNewsItems();

        Assert.Same(page, app.TopPage);
        Assert.Equal("news-0001", prefs.GetLastSeenNewsItemId());
    }

    [Fact]
    public async Task AReviewBodyIsMeasuredTrimmedAndMustHoldAHundredCharacters()
    {
        var write = app.Container.GetInstance<WriteReviewViewModel>();
        write.Title = "Paths by the river";
        // The body is 103 characters as given but 99 once trimmed, so the refusal shows that the
        // length is measured after trimming.
        write.Body = $"  {new string('x', 99)}  ";

        var refused = write.PublishReview();
        // Waits for the dialog to open before reading its text.
        await AppFixture.Until(() => Dialogs.Open != null);
        Assert.Contains("Review must be between 100 and 1500 characters long", Dialogs.Open!.Value.Text);
        await app.Answer("Ok");
        await refused;
    }

    [Fact]
    public async Task ImagesAreResizedToTheirLongSideAndOnlyKnownFormatsAreEncoded()
    {
        var images = new ImageManager();

        // The extension is matched without regard to case, so ".PNG" is still encoded.
        using var landscape = SixLabors.ImageSharp.Image.Load(await images.ResizeImage(new MemoryStream(Picture(40, 30)), ".PNG"));
        using var portrait = SixLabors.ImageSharp.Image.Load(await images.ResizeImage(new MemoryStream(Picture(30, 40)), ".jpg"));

        // Both images are scaled with their aspect ratio kept to fit 2048 by 1536: 40×30 times
        // 51.2 gives 2048×1536, and 30×40 times 38.4 gives 1152×1536, where the height limit
        // decides.
        Assert.Equal((2048, 1536), (landscape.Width, landscape.Height));
        Assert.Equal((1152, 1536), (portrait.Width, portrait.Height));
        // An extension outside the known formats throws NotSupportedException instead of encoding.
        await Assert.ThrowsAsync<NotSupportedException>(() => images.ResizeImage(new MemoryStream(Picture(4, 4)), ".bmp"));
    }
}
