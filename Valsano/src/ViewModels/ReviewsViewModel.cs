/*
 * Lists the reviews for the location given by ValsanoId, a page of 10 at a time through a paging
 * cursor. Activation raises IsLoading when the list is empty or a reload was requested.
 * LoadReviews either replaces the list with the first page or, after LoadMoreReviews, appends the
 * next page. Changing the sort clears the list so the next load starts over, and starting a write
 * sets a flag so the next activation reloads.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Caliburn.Micro;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Controls;
using Valsano.Common;
using Valsano.Core.Api;
using Valsano.Core.Framework;
using Valsano.Core.Managers;

namespace Valsano.ViewModels;

public class ReviewsViewModel : Screen
{
    private ObservableCollection<Review> _reviews;
    private Review _selectedReview;
    private bool _isLoading;
    private bool _noData;
    private bool _loadMoreVisible;
    private string _filter;
    /// <summary>
    /// Set by WriteOrEditReview so the next activation reloads; LoadReviews clears it.
    /// </summary>
    private bool _overrideCache;
    /// <summary>
    /// Set by LoadMoreReviews to make the next LoadReviews append instead of replace; cleared after
    /// every load.
    /// </summary>
    private bool _isFetchingMore;
    /// <summary>
    /// Cursor for the next page, taken from the last successful response; null when that response
    /// had no paging.
    /// </summary>
    private string _cursor;
    private readonly INavigator _navigationService;
    private readonly IToastProvider _toastProvider;
    private readonly IValsanoApi _valsanoApi;
    private readonly IDialogProvider _dialogProvider;
    private readonly IValsanoUserManager _valsanoUserManager;

    public ObservableCollection<Review> Reviews
    {
        get => _reviews;
        set
        {
            _reviews = value;
            NotifyOfPropertyChange(() => Reviews);
        }
    }

    public Review SelectedReview
    {
        get => _selectedReview;
        set
        {
            _selectedReview = value;
            NotifyOfPropertyChange(() => SelectedReview);
        }
    }

    public bool IsLoading
    {
        get => _isLoading;
        set
        {
            _isLoading = value;
            NotifyOfPropertyChange(() => IsLoading);
        }
    }

    public bool NoData
    {
        get => _noData;
        set
        {
            _noData = value;
            NotifyOfPropertyChange(() => NoData);
        }
    }

    public bool LoadMoreVisible
    {
        get => _loadMoreVisible;
        set
        {
            _loadMoreVisible = value;
            NotifyOfPropertyChange(() => LoadMoreVisible);
        }
    }

    public ICommand RefreshCommand { get; set; }
    
    public ICommand SortCommand { get; set; }
    
    public int ValsanoId { get; set; }
    public string ShortName { get; set; }

    public ReviewsViewModel(INavigator navigationService, IToastProvider toastProvider, IValsanoApi valsanoApi, IDialogProvider dialogProvider, IValsanoUserManager valsanoUserManager)
    {
        _navigationService = navigationService;
        _toastProvider = toastProvider;
        _valsanoApi = valsanoApi;
        _dialogProvider = dialogProvider;
        _valsanoUserManager = valsanoUserManager;
        
        DisplayName = string.Empty;
        // Sort key sent to the API: "likes" by default, "date" for most recent.
        _filter = "likes";

        RefreshCommand = new Command(async () => await LoadReviews());
        SortCommand = new Command(async () => await SelectSort());
        
        Reviews = [];
    }

    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        DisplayName = ShortName;
        if (ShouldRefresh())
        {
            IsLoading = true;
        }

        return base.OnActivateAsync(cancellationToken);
    }

    public async Task LoadReviews()
    {
        LoadMoreVisible = false;
        NoData = false;

        // A fresh first page is loaded when the list is empty or no further page was asked for.
        // Otherwise the page at _cursor is appended: after 20 reviews, Load More adds up to 10
        // more.
        if (!Reviews.Any() || !_isFetchingMore)
        {
            var items = await FetchItems(null);
            Reviews = new ObservableCollection<Review>(items);
        }
        else
        {
            var additions = await FetchItems(_cursor);
            foreach (var addition in additions)
            {
                Reviews.Add(addition);
            }
        }

        _isFetchingMore = false;
        NoData = !Reviews.Any();
        _overrideCache = false;
        IsLoading = false;
    }

    public void ReviewSelected()
    {
        if (SelectedReview is null)
        {
            return;
        }
        
        // Only clears the selection; selecting a review opens nothing.
        SelectedReview = null;
    }

    public async Task ReviewImageSelected(Review review)
    {
        // Acts only when an image is selected; clearing it lets the same image be picked again.
        if (review.SelectedImage is null)
        {
            return;
        }

        review.SelectedImage = null;
        await _navigationService.NavigateToReviewImages(ShortName, review.Images.ToList());
    }

    public async Task LikeReview(Review review)
    {
        if (_valsanoUserManager.UserIsAuthorised())
        {
            // A like can only be added, never taken back. The count changes locally before the API
            // call, and the call's result is discarded.
            if (!review.Liked)
            {
                review.Liked = true;
                review.Likes++;
                _ = await _valsanoApi.LikeReview(review.ValsanoId, review.UserId, _valsanoUserManager.AuthenticatedUser.Id);
            }
        }
        else
        {
            await _navigationService.NavigateToAuth();
        }
    }

    public async Task WriteOrEditReview()
    {
        _overrideCache = true;
        await _navigationService.NavigateToWriteReview(ValsanoId, ShortName);
    }

    public void LoadMoreReviews()
    {
        // Does no fetching itself; LoadReviews reads the flag and appends the next page.
        _isFetchingMore = true;
        IsLoading = true;
    }

    public async Task ShowReviewOptions(Review review)
    {
        var action = await _dialogProvider.ShowAlert("Options", ["Report Review", "Copy Review"]);

        if (action == "Report Review")
        {
            await _navigationService.NavigateToReport(review.ReviewId, "review");
            return;
        }

        if (action == "Copy Review")
        {
            // Copies title, body and meta as three lines.
            await Clipboard.SetTextAsync($"{review.Title}\n{review.Body}\n{review.ReviewMeta}");
            _toastProvider.Show("Review copied to clipboard", false);
        }
    }

    private bool ShouldRefresh()
    {
        // Reload when a reload was requested or no reviews are held.
        return _overrideCache || !Reviews.Any();
    }

    private async Task SelectSort()
    {
        var action = await _dialogProvider.ShowAlert("Sort", ["Recent", "Likes"]);

        // Picking the sort already in use does nothing. A change empties the list, so the next
        // LoadReviews takes the fresh-load branch.
        if (action == "Recent" && _filter != "date")
        {
            _filter = "date";
            Reviews.Clear();
            IsLoading = true;
            return;
        }

        if (action == "Likes" && _filter != "likes")
        {
            _filter = "likes";
            Reviews.Clear();
            IsLoading = true;
        }
    }

    private async Task<IList<Review>> FetchItems(string cursor)
    {
        // Requests 10 reviews; the user id is null when no one is signed in.
        var response = await _valsanoApi.GetReviews(ValsanoId, _valsanoUserManager?.AuthenticatedUser?.Id, _filter, 10, cursor);

        if (!response.Success)
        {
            _toastProvider.Show(response.Error, true);
            // On failure an empty page is returned. A fresh load then shows NoData, an append adds
            // nothing, and Load More stays hidden because LoadReviews hid it first.
            return [];
        }

        _cursor = response.Paging?.Cursor;
        // Load More shows only when the response says more items exist; a missing paging block
        // hides it.
        LoadMoreVisible = response.Paging?.MoreItems ?? false;

        return response.Data;
    }
}
