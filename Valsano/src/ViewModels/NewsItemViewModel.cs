/*
 * Loads one news item as text from the API at Url and shows it, with a toast on failure. Title and
 * Url must be set before activation, because activation copies Title into DisplayName and sets
 * IsLoading. The fetch itself runs through RefreshCommand, which calls GetNewsItem.
 */
using Caliburn.Micro;
using Valsano.Core.Api;
using Valsano.Core.Framework;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Valsano.ViewModels
{
    public class NewsItemViewModel : Screen
    {
        private string _newsItem;
        private bool _isLoading;
        private bool _noData;

        private readonly IToastProvider _toastProvider;
        private readonly IValsanoApi _valsanoApi;

        public string NewsItem
        {
            get => _newsItem;
            set
            {
                _newsItem = value;
                NotifyOfPropertyChange(() => NewsItem);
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

        public ICommand RefreshCommand { get; set; }

        public string Url { get; set; }

        public string Title { get; set; }

        public NewsItemViewModel(IToastProvider toastProvider, IValsanoApi valsanoApi)
        {
            _toastProvider = toastProvider;
            _valsanoApi = valsanoApi;
            DisplayName = string.Empty;
            RefreshCommand = new Microsoft.Maui.Controls.Command(async () => await GetNewsItem());
        }

        protected override Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // DisplayName is empty from the constructor until activation copies Title into it.
            DisplayName = Title;
            IsLoading = true;
            return base.OnActivateAsync(cancellationToken);
        }

        public async Task GetNewsItem()
        {
            // Clears the previous text and flag, so a failed refresh does not keep old content on
            // screen.
            NewsItem = null;
            NoData = false;
            var response = await _valsanoApi.GetFile(Url);

            if (response.Success)
            {
                NewsItem = response.Data;
            }
            else
            {
                _toastProvider.Show(response.Error, true);
            }

            // NoData is true after a failure, and also after a success whose data is null.
            NoData = NewsItem == null;
            IsLoading = false;
        }
    }
}
