/*
 * Bottom sheet holding the search text and sort choice for the challenge search. The four sort
 * options are built in the constructor, and SetSelectedOrderBy selects one by its Id. Search calls
 * RaiseCompleted before Close, so SearchQuery and SelectedOrderBy are read while they still hold
 * the user's values.
 */
namespace Valsano.ViewModels;

public class FindChallengeOptionsViewModel : BottomSheetViewModel
{
    private string? _searchQuery;
    private OrderByOptions _selectedOrderBy;

    public string? SearchQuery
    {
        get => _searchQuery;
        set
        {
            _searchQuery = value;
            NotifyOfPropertyChange(() => SearchQuery);
        }
    }

    public OrderByOptions SelectedOrderBy
    {
        get => _selectedOrderBy;
        set
        {
            _selectedOrderBy = value;
            NotifyOfPropertyChange(() => SelectedOrderBy);
        }
    }

    public List<OrderByOptions> OrderBy { get; }

    public void Search()
    {
        RaiseCompleted();
        Close();
    }

    public void Close()
    {
        IsOpen = false;
    }

    public void SetSelectedOrderBy(string sortBy)
    {
        // An unknown or null id falls back to the first option, e.g. "name" selects Downloads.
        var orderBy = OrderBy.FirstOrDefault(x => x.Id == sortBy);

        SelectedOrderBy = orderBy ?? OrderBy[0];
    }

    public FindChallengeOptionsViewModel()
    {
        OrderBy =
        [
            new OrderByOptions
            {
                // The Id is what callers store and pass back to SetSelectedOrderBy; Display is the
                // text shown.
                Id = "downloads",
                Display = "Downloads"
            },
            new OrderByOptions
            {
                Id = "subscribers",
                Display = "Subscribers"
            },
            new OrderByOptions
            {
                Id = "created-date",
                Display = "Created Date"
            },
            new OrderByOptions
            {
                Id = "recently-updated",
                Display = "Recently Updated"
            }
        ];
    }

    public class OrderByOptions
    {
        public string Id { get; set; }
        public string Display { get; set; }
    }
}
