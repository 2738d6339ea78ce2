/*
 * Shows a paged list of recent reviews and the actions available on each one. LoadReviews runs
 * through RefreshCommand. It replaces the list with the first page, or, after LoadMoreReviews has
 * set a flag, it appends the next page using the cursor saved from the previous response.
 * FetchItems asks the API for ten reviews ordered by date, fills in each review's location short
 * name and records whether more pages exist. The actions on each review are liking it, opening its
 * images, and an options menu that offers report and copy.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Caliburn.Micro;
using Microsoft.Maui.Controls;
using Valsano.Common;
using Valsano.Core.Api;
using Valsano.Core.Framework;
using Valsano.Core.Managers;

namespace Valsano.ViewModels;

public class RecentReviewsViewModel : Screen
{
    public const string Name = "Reviews";
    public const string Icon = "reviews_dark.png";

    private ObservableCollection<Review> _reviews;
    public ObservableCollection<Review> Reviews
    {
        get => _reviews;
        set
        {
            // Replacing the whole collection raises a change for Reviews itself, which LoadReviews
            // relies on when it swaps in a new first page; appended reviews go through the
            // collection's own Add notifications instead.
            _reviews = value;
            NotifyOfPropertyChange(() => Reviews);
        }
    }

    private Review _selectedReview;
    public Review SelectedReview
    {
        get => _selectedReview;
        set
        {
            _selectedReview = value;
            NotifyOfPropertyChange(() => SelectedReview);
        }
    }

    private bool _isLoading;
    public bool IsLoading
    {
        get => _isLoading;
        set
        {
            _isLoading = value;
            NotifyOfPropertyChange(() => IsLoading);
        }
    }

    private bool _noData;
    public bool NoData
    {
        get => _noData;
        set
        {
            _noData = value;
            NotifyOfPropertyChange(() => NoData);
        }
    }

    public ICommand RefreshCommand { get; set; }
    private bool _loadMoreVisible;
    public bool LoadMoreVisible
    {
        get => _loadMoreVisible;
        set
        {
            _loadMoreVisible = value;
            NotifyOfPropertyChange(() => LoadMoreVisible);
        }
    }
    
    /// <summary>
    /// Set by LoadMoreReviews and cleared after every LoadReviews, so only the very next load
    /// appends.
    /// </summary>
    private bool _isFetchingMore;
    /// <summary>
    /// Paging cursor from the most recent successful fetch; it is null when that response had no
    /// paging.
    /// </summary>
    private string _cursor;

    private readonly INavigator _navigationService;
    private readonly IToastProvider _toastProvider;
    private readonly IValsanoApi _valsanoApi;
    private readonly IValsanoUserManager _valsanoUserManager;
    private readonly IValsanoLocationManager _valsanoLocationManager;
    private readonly IValsanoOptionsManager _valsanoOptionsManager;

    public RecentReviewsViewModel(INavigator navigationService,
        IToastProvider toastProvider,
        IValsanoApi valsanoApi,
        IValsanoUserManager valsanoUserManager,
        IValsanoLocationManager valsanoLocationManager,
        IValsanoOptionsManager valsanoOptionsManager)
    {
        _navigationService = navigationService;
        _toastProvider = toastProvider;
        _valsanoApi = valsanoApi;
        _valsanoUserManager = valsanoUserManager;
        _valsanoLocationManager = valsanoLocationManager;
        _valsanoOptionsManager = valsanoOptionsManager;
        DisplayName = Name;
        // Refreshing and loading more both go through LoadReviews; which of the two happens
        // depends on _isFetchingMore.
        RefreshCommand = new Command(async () => await LoadReviews());
        Reviews = new ObservableCollection<Review>();
    }

    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // IsLoading is switched on at activation only when the list is empty, so coming back to a
        // populated list keeps it without a reload.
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

        // A load with an empty list, or without a load-more request, starts again from no cursor.
        // For example, with 10 reviews shown and _isFetchingMore true, the next 10 are appended
        // instead.
        if (!Reviews.Any() || !_isFetchingMore)
        {
            var reviews = await FetchItems(null);
            Reviews = new ObservableCollection<Review>(reviews);
        }
        else
        {
            var reviews = await FetchItems(_cursor);
            foreach (var review in reviews)
            {
                Reviews.Add(review);
            }
        }
        
        _isFetchingMore = false;
        // True only when nothing is left after the fetch, for example when a first-page request
        // fails and returns an empty list.
        NoData = !Reviews.Any();
        IsLoading = false;
    }

    public void ReviewSelected()
    {
        if (SelectedReview == null) return;

        SelectedReview = null;
    }

    public async Task ReviewImageSelected(Review review)
    {
        // Acts only when an image has been marked, and it clears the mark before navigating to the
        // review's images.
        if (review.SelectedImage == null) return;
        review.SelectedImage = null;
        await _navigationService.NavigateToReviewImages(review.ValsanoShortName, review.Images.ToList());
    }

    public async Task ShowReviewOptions(Review review)
    {
        var result = await _valsanoOptionsManager.ShowOptions(review.ValsanoId, null, new List<string>
        {
            "Report Review",
            "Copy Review"
        });
        // The chosen option is matched by its display text, so these literals must stay equal to
        // the list above.
        if (result == "Report Review")
        {
            await _navigationService.NavigateToReport(review.ReviewId, "review");
        }
        else if (result == "Copy Review")
        {
            await Clipboard.SetTextAsync($"{review.Title}\n{review.Body}\n{review.ReviewMeta}");
            _toastProvider.Show("Review copied to clipboard");
        }
    }

    public async Task LikeReview(Review review)
    {
        if (_valsanoUserManager.UserIsAuthorised())
        {
            // The like is applied locally before the API call and only once, so tapping a review
            // that is already liked does nothing.
            if (!review.Liked)
            {
                review.Liked = true;
                review.Likes++;
                await _valsanoApi.LikeReview(review.ValsanoId, review.UserId, _valsanoUserManager.AuthenticatedUser.Id);
            }
        }
        else
        {
            // A user who is not authorised is sent to sign in instead, and no like is recorded.
            await _navigationService.NavigateToAuth();
        }
    }

    public void LoadMoreReviews()
    {
        // Only sets flags; the append itself happens in the next LoadReviews call, which reads
        // _isFetchingMore.
        _isFetchingMore = true;
        IsLoading = true;
    }

    private async Task<IList<Review>> FetchItems(string cursor)
    {
        // Requests a page of 10 ordered by date; the user id is null when nobody is signed in.
        var result = await _valsanoApi.GetReviews(0, _valsanoUserManager?.AuthenticatedUser?.Id, "date", 10, cursor);
        if (!result.Success)
        {
            // On failure the error is shown as a toast and an empty page is returned, leaving
            // _cursor and LoadMoreVisible unchanged; LoadReviews has already hidden load-more by
            // this point.
            _toastProvider.Show(result.Error, true);
            return new List<Review>();
        }
        
        _cursor = result.Paging?.Cursor;

        foreach (var review in result.Data)
        {
            var location = _valsanoLocationManager.GetLocation(review.ValsanoId);
            // Reviews whose location the manager cannot resolve show "Unknown".
            review.ValsanoShortName = location?.ShortName ?? "Unknown";
        }
        // Missing paging info counts as having no more items.
        LoadMoreVisible = result.Paging?.MoreItems ?? false;
        return result.Data;
    }

    private bool ShouldRefresh()
    {
        return !Reviews.Any();
    }
}
