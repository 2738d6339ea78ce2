/*
 * Rating service that forwards both rating requests to the IAppRating implementation resolved from
 * DependencyService on each call.
 */
using Microsoft.Maui.Controls;

namespace Valsano.Framework
{
    public class AppRating : IAppRating
    {
        public void ShowAppStoreRatingPage()
        {
            DependencyService.Get<IAppRating>().ShowAppStoreRatingPage();
        }

        public void ShowInAppRatingDialog()
        {
            DependencyService.Get<IAppRating>().ShowInAppRatingDialog();
        }
    }
}
