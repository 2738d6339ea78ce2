/*
 * Lets the signed-in user write, edit or delete their review of one event, with photos attached.
 * On activation the page title comes from ShortName, and if the user is signed in with a username
 * the existing review is fetched for ValsanoId. Title, Body and Images are edited through bound
 * properties. PublishReview and DeleteReview send the single _review object that the load may have
 * replaced. New photos come from the picker, are resized off the UI thread and are capped at five
 * by SelectImages. A successful API call goes back; a failed one shows a toast with the error.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Caliburn.Micro;
using Microsoft.Maui.Controls;
using Valsano.Common;
using Valsano.Core.Api;
using Valsano.Core.Framework;
using Valsano.Core.Managers;
using Valsano.Framework;
using Valsano.Models;

namespace Valsano.ViewModels
{
    /// <summary>
    /// Creates or edits the signed-in user's review for one event, with at most five attached
    /// images.
    /// </summary>
    public class WriteReviewViewModel : Screen
    {
        private string _title;
        private string _body;
        private ObservableCollection<WriteReviewImage> _images;
        private WriteReviewImage _selectedImage;
        private string _author;
        private bool _isUpdate;
        private bool _isLoading;

        /// <summary>
        /// Starts as the blank Review made in the constructor and is replaced when
        /// GetExistingReview finds one; PublishReview and DeleteReview both fill in and send this
        /// same object.
        /// </summary>
        private Review _review;
        private readonly INavigator _navigationService;
        private readonly IDialogProvider _dialogProvider;
        private readonly IValsanoApi _valsanoApi;
        private readonly IValsanoUserManager _valsanoUserManager;
        private readonly IImageManager _imageManager;
        private readonly IPickerService _pickerService;

        public string Title
        {
            get => _title;
            set
            {
                _title = value;
                NotifyOfPropertyChange(() => Title);
            }
        }

        public string Body
        {
            get => _body;
            set
            {
                _body = value;
                NotifyOfPropertyChange(() => Body);
            }
        }

        /// <summary>
        /// Holds images loaded from an existing review (IsNew false) together with newly picked
        /// ones (IsNew true, carrying Bitmap bytes); SelectImages adds to it and ImageSelected
        /// removes from it.
        /// </summary>
        public ObservableCollection<WriteReviewImage> Images
        {
            get => _images;
            set
            {
                _images = value;
                NotifyOfPropertyChange(() => Images);
            }
        }

        /// <summary>
        /// Bound to the image list's selection; ImageSelected reads it and sets it back to null, so
        /// a value here is only held briefly.
        /// </summary>
        public WriteReviewImage SelectedImage
        {
            get => _selectedImage;
            set
            {
                _selectedImage = value;
                NotifyOfPropertyChange(() => SelectedImage);
            }
        }

        /// <summary>
        /// Set only during activation, and only when the user is signed in with a username;
        /// otherwise it stays null.
        /// </summary>
        public string Author
        {
            get => _author;
            set
            {
                _author = value;
                NotifyOfPropertyChange(() => Author);
            }
        }

        /// <summary>
        /// Mirrors the loaded review's flag for display; PublishReview chooses between update and
        /// create from _review.IsUpdate, not from this property.
        /// </summary>
        public bool IsUpdate
        {
            get => _isUpdate;
            set
            {
                _isUpdate = value;
                NotifyOfPropertyChange(() => IsUpdate);
            }
        }

        /// <summary>
        /// Raised while the existing review loads, while a publish request runs and while picked
        /// images are being processed.
        /// </summary>
        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                _isLoading = value;
                NotifyOfPropertyChange(() => IsLoading);
            }
        }

        public IToastProvider ToastProvider { get; private set; }

        public ICommand HelpCommand { get; private set; }

        /// <summary>
        /// Must be set before activation, because GetExistingReview sends it with the user id and
        /// PublishReview copies it onto the review.
        /// </summary>
        public int ValsanoId { get; set; }

        /// <summary>
        /// Also passed to PickPhotos in SelectImages.
        /// </summary>
        public string ShortName { get; set; }

        public WriteReviewViewModel(INavigator navigationService,
            IDialogProvider dialogProvider,
            IValsanoApi valsanoApi,
            IToastProvider toastProvider,
            IValsanoUserManager valsanoUserManager,
            IImageManager imageManager,
            IPickerService pickerService)
        {
            _navigationService = navigationService;
            _dialogProvider = dialogProvider;
            _valsanoApi = valsanoApi;
            _valsanoUserManager = valsanoUserManager;
            _imageManager = imageManager;
            _pickerService = pickerService;

            ToastProvider = toastProvider;
            // Left empty until OnActivateAsync replaces it with ShortName.
            DisplayName = string.Empty;

            HelpCommand = new Command(async () => await ShowHelp());
            Images = new ObservableCollection<WriteReviewImage>();
            // The blank review gives PublishReview an object to fill when no existing review is
            // found or none was loaded.
            _review = new Review();
        }

        protected override Task OnActivateAsync(System.Threading.CancellationToken cancellationToken)
        {
            // ShortName must be set before activation because it becomes the page title.
            DisplayName = ShortName;

            if (_valsanoUserManager.UserIsAuthorisedAndHasUsername())
            {
                Author = $"Publishing as {_valsanoUserManager.AuthenticatedUser.Username}";
                // Not awaited, so activation continues while the review loads; IsLoading covers
                // the wait and failures surface as a toast.
                GetExistingReview();
            }

            return base.OnActivateAsync(cancellationToken);
        }

        /// <summary>
        /// Reads AuthenticatedUser.Id, so it relies on the caller having checked that a user is
        /// signed in, as OnActivateAsync does.
        /// </summary>
        public async Task GetExistingReview()
        {
            IsLoading = true;

            var getReviewResponse =
                await _valsanoApi.GetReview(ValsanoId, _valsanoUserManager.AuthenticatedUser.Id);

            if (getReviewResponse.Success)
            {
                if (getReviewResponse.Data != null)
                {
                    // An existing review replaces the blank one, so its IsUpdate value later
                    // decides between update and create.
                    _review = getReviewResponse.Data;
                    Title = _review.Title;
                    Body = _review.Body;
                    IsUpdate = _review.IsUpdate;
                    
                    // Each loaded image keeps its server Id and thumbnail URL, so it can be shown
                    // here and identified again when the list is published.
                    Images = new ObservableCollection<WriteReviewImage>(_review.Images.Select(x => new WriteReviewImage { Id = x.Id,
                                                                                                             IsNew =  false,
                                                                                                             ThumbnailUrl = x.ThumbnailUrl,
                                                                                                             FileExtension = x.FileExtension}));
                }
                else
                {
                    // With no existing review the blank one stays in place, only stamped with the
                    // username.
                    _review.Username = _valsanoUserManager.AuthenticatedUser.Username;
                }
            }
            else
            {
                // A failed load leaves the form empty and _review blank.
                ToastProvider.Show(getReviewResponse.Error, true);
            }

            IsLoading = false;
        }

        public async Task PublishReview()
        {
            // Validation runs before the sign-in check so input errors are reported even when the
            // user is not signed in.
            var validationSuccessful = await ValidateReview();
            if (!validationSuccessful)
            {
                return;
            }

            if (!_valsanoUserManager.UserIsAuthorisedAndHasUsername())
            {
                await _navigationService.NavigateToAuth();
                return;
            }

            // Only a true result, taken as the Yes answer, goes on to publish; anything else
            // returns with IsLoading unchanged.
            var confirmationResult = await _dialogProvider.ShowAlert("Publish Review",
                "Are you sure that you want to publish this review?",
                "No",
                "Yes");
            if (!confirmationResult)
            {
                return;
            }

            IsLoading = true;

            // Validation has already passed, so Title and Body are not null here.
            _review.Title = Title.Trim();
            _review.Body = Body.Trim();
            _review.ValsanoId = ValsanoId;
            _review.UserId = _valsanoUserManager.AuthenticatedUser.Id;
            // Existing images are sent with IsNew false and no Bitmap, so only new ones carry
            // image data.
            _review.Images =
                Images.Select(x => new ReviewImage {Id = x.Id, IsNew = x.IsNew, Bitmap = x.Bitmap, FileExtension = x.FileExtension});

            ValsanoApiResponse<object> response;
            if (_review.IsUpdate)
            {
                response = await _valsanoApi.UpdateReview(_review);
            }
            else
            {
                response = await _valsanoApi.CreateReview(_review);
            }

            if (response.Success)
            {
                // After a successful send the screen is left, but the line that clears IsLoading
                // below still runs.
                await _navigationService.GoBack(true);
            }
            else
            {
                ToastProvider.Show(response.Error, true);
            }

            // Reached after both success and failure, so after a failed send the form is usable
            // again for another try.
            IsLoading = false;
        }

        /// <summary>
        /// Sends whatever _review holds, which is the loaded review when one exists; there is no
        /// sign-in check here, so AuthenticatedUser must already be set.
        /// </summary>
        public async Task DeleteReview()
        {
            var confirmationResult = await _dialogProvider.ShowAlert("Delete Review",
                "Are you sure that you want to delete this review?",
                "No",
                "Yes");
            if (!confirmationResult)
            {
                return;
            }

            // The current user's id is set on the review before the delete request is sent.
            _review.UserId = _valsanoUserManager.AuthenticatedUser.Id;
            var response = await _valsanoApi.DeleteReview(_review);

            if (response.Success)
            {
                await _navigationService.GoBack(true);
            }
            else
            {
                ToastProvider.Show(response.Error, true);
            }
        }

        public async Task SelectImages()
        {
            // Checked before opening the picker, and again per image below, because one pick can
            // return several photos.
            if (Images.Count >= 5)
            {
                await ShowImageLimitAlert();
                return;
            }

            // This outer handler catches failures from the picker call and from the limit alerts;
            // a failure while resizing one image is caught by the inner handler and never reaches
            // it.
            try
            {
                var pickedImages = await _pickerService.PickPhotos(ShortName);

                // When the picker returns null or an empty list, nothing is added and IsLoading is
                // never raised.
                if (pickedImages != null && pickedImages.Any())
                {
                    IsLoading = true;

                    // Records whether any image failed, so that one summary alert is shown after
                    // the loop rather than one alert per image.
                    var imageFailedToProcessFlag = false;

                    foreach (var image in pickedImages)
                    {
                        // With 3 images attached and 4 picked, two are added, reaching 5; the
                        // third pick then hits this check, shows the alert once and ends the loop.
                        if (Images.Count >= 5)
                        {
                            await ShowImageLimitAlert();
                            break;
                        }

                        try
                        {
                            // Resizing runs off the UI thread; the result is assumed to be a
                            // MemoryStream, and any failure, including a failed cast, skips that
                            // image only.
                            var processedImage = await Task.Run(async () =>
                            {
                                var resizedStream = await _imageManager.ResizeImage(image.Stream, image.FileExtension);

                                // Each new image gets a fresh GUID string as its Id, IsNew true,
                                // and the resized bytes as its Bitmap.
                                var reviewImage = new WriteReviewImage
                                {
                                    IsNew = true,
                                    Bitmap = ((MemoryStream) resizedStream).ToArray(),
                                    FileExtension = image.FileExtension,
                                    Id = Guid.NewGuid().ToString()
                                };

                                return reviewImage;
                            });

                            // Added outside Task.Run, after the await resumes on the caller's
                            // context, so the bound collection is not changed from the worker
                            // thread.
                            Images.Add(processedImage);
                        }
                        catch
                        {
                            // Skip image
                            imageFailedToProcessFlag = true;
                        }
                    }

                    IsLoading = false;

                    if (imageFailedToProcessFlag)
                    {
                        await _dialogProvider.ShowAlert("Error", "One or more images failed to process", "Ok");
                    }
                }
            }
            catch
            {
                // Also clears the busy state when the failure happened after IsLoading was raised.
                IsLoading = false;
                await _dialogProvider.ShowAlert("Error", "An error occured whilst adding images", "Ok");
            }
        }

        public async Task ImageSelected()
        {
            if (SelectedImage == null)
            {
                return;
            }

            var selected = SelectedImage;
            // Cleared before the confirmation, so the same image can be tapped again; on Cancel
            // the image stays in the list.
            SelectedImage = null;

            var confirmationResult = await _dialogProvider.ShowAlert("Remove Image",
                "Are you sure that you want to remove this image?",
                "Cancel",
                "Ok");

            if (confirmationResult)
            {
                // The removal is only local; the server sees it when PublishReview sends the
                // remaining list.
                Images.Remove(selected);
            }
        }

        private async Task<bool> ValidateReview()
        {
            // The null-conditional trims let a Title or Body that was never edited reach the
            // IsNullOrWhiteSpace checks instead of throwing. For example, "  Great course  " trims
            // to "Great course", 12 characters, which passes the title check.
            var title = Title?.Trim();
            var body = Body?.Trim();

            // Lengths are measured after trimming, matching what PublishReview sends; the title
            // must be 10 to 100 characters.
            if (string.IsNullOrWhiteSpace(title) || title.Length < 10 || title.Length > 100)
            {
                await _dialogProvider.ShowAlert("Please Correct",
                    "Title must be between 10 and 100 characters long",
                    "Ok");
                return false;
            }

            // The body must be 100 to 1500 characters after trimming.
            if (string.IsNullOrWhiteSpace(body) || body.Length < 100 || body.Length > 1500)
            {
                await _dialogProvider.ShowAlert("Please Correct",
                    "Review must be between 100 and 1500 characters long",
                    "Ok");
                return false;
            }

            // Reached only when both checks pass; the first check that fails shows its alert and
            // returns, so at most one alert appears.
            return true;
        }

        private Task ShowHelp() =>
            _dialogProvider.ShowAlert("Tips for writing a great review",
                "Useful things to mention\n\n• Travel\n• Shoes\n• Course\n• Terrain\n• Facilities\n• Buggies\n• Cafes\n• Parking\n\nIf you have any photos from the event or a screenshot of a Strava elevation profile please consider attaching them",
                "Ok");

        /// <summary>
        /// Used by both limit checks in SelectImages.
        /// </summary>
        private Task ShowImageLimitAlert() =>
            _dialogProvider.ShowAlert("Image Limit Reached",
                "A maximum of 5 images can be attached to this review",
                "Ok");
    }
}
