/*
 * Contract for opening the store rating page or an in-app rating dialog.
 */
namespace Valsano.Framework;

public interface IAppRating
{
    void ShowAppStoreRatingPage();
    void ShowInAppRatingDialog();
}
