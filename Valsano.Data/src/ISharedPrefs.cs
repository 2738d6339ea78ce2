/*
 * Declares storage for small per-user values: the signed-in account, news-check markers,
 * congratulation dates, banner visibility and an app launch counter.
 */
using System;
using Valsano.Common;

namespace Valsano.Data
{
	public interface ISharedPrefs
    {
        /// <summary>
        /// Only the account setter and getter are asynchronous; every other member returns
        /// directly.
        /// </summary>
        System.Threading.Tasks.Task SetUserAccount(string account);

        System.Threading.Tasks.Task<string> GetUserAccount();

        bool RemoveUserAccount();

        void SetLastNewsCheckDate(DateTime dateTime);

        DateTime GetLastNewsCheckDate();

        void SetLastSeenNewsItemId(string id);

        string GetLastSeenNewsItemId();

        /// <summary>
        /// Congratulation dates are kept as strings, unlike the DateTime used for the news check.
        /// </summary>
        void SetLastRunCongratulationsDate(string date);

        string GetLastRunCongratulationsDate();

        void SetLastVolunteerCongratulationsDate(string date);

        string GetLastVolunteerCongratulationsDate();

        void SetBannerVisibility(Banner banner, bool isVisble);

        bool GetBannerVisibility(Banner banner);

        void SetAppLaunchCount(int count);

        int GetAppLaunchCount();
    }
}
