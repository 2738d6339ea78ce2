/*
 * Stores per-user app settings on the device. The account string goes to platform secure storage
 * through async calls, while news, congratulation, banner and launch-count values go to plain
 * preferences synchronously. Each getter returns a fixed default when nothing has been saved yet.
 */
using Valsano.Common;
using Valsano.Data;

namespace Valsano.Framework
{
    public class SharedPrefs : ISharedPrefs
    {
        const string USER_ACCOUNT_KEY = "UserAccount";
        const string LAST_NEWS_CHECK_DATE_KEY = "LastNewsCheckDate";
        const string LAST_SEEN_NEWS_ITEM_ID_KEY = "LastSeenNewsItemId";
        const string LAST_RUN_CONGRATULATIONS_DATE_KEY = "LastRunCongratulationsDate";
        const string LAST_VOLUNTEER_CONGRATULATIONS_DATE_KEY = "LastVolunteerCongratulationsDate";
        const string APP_LAUNCH_COUNT_KEY = "AppLaunchCount";

        public Task SetUserAccount(string account) => SecureStorage.Default.SetAsync(USER_ACCOUNT_KEY, account);

        public Task<string> GetUserAccount() => SecureStorage.Default.GetAsync(USER_ACCOUNT_KEY);

        /// <summary>
        /// Returns whether an entry was removed; unlike the other account calls, it is synchronous.
        /// </summary>
        public bool RemoveUserAccount() => SecureStorage.Default.Remove(USER_ACCOUNT_KEY);

        public void SetLastNewsCheckDate(DateTime dateTime) => Preferences.Default.Set(LAST_NEWS_CHECK_DATE_KEY, dateTime);

        /// <summary>
        /// DateTime.MinValue means no check has been recorded, so any real date compares as later.
        /// </summary>
        public DateTime GetLastNewsCheckDate() => Preferences.Default.Get(LAST_NEWS_CHECK_DATE_KEY, DateTime.MinValue);

        public void SetLastSeenNewsItemId(string id) => Preferences.Default.Set(LAST_SEEN_NEWS_ITEM_ID_KEY, id);

        public string GetLastSeenNewsItemId() => Preferences.Default.Get<string>(LAST_SEEN_NEWS_ITEM_ID_KEY, null);

        //Congratulations

        public void SetLastRunCongratulationsDate(string date) => Preferences.Default.Set(LAST_RUN_CONGRATULATIONS_DATE_KEY, date);

        public string GetLastRunCongratulationsDate() => Preferences.Default.Get<string>(LAST_RUN_CONGRATULATIONS_DATE_KEY, null);

        public void SetLastVolunteerCongratulationsDate(string date) => Preferences.Default.Set(LAST_VOLUNTEER_CONGRATULATIONS_DATE_KEY, date);

        public string GetLastVolunteerCongratulationsDate() => Preferences.Default.Get<string>(LAST_VOLUNTEER_CONGRATULATIONS_DATE_KEY, null);

        /// <summary>
        /// Each banner gets its own key built from its enum name, so a member X is stored under
        /// "BannerX".
        /// </summary>
        public void SetBannerVisibility(Banner banner, bool isVisble) => Preferences.Default.Set($"Banner{banner}", isVisble);

        /// <summary>
        /// Banners count as visible until they are explicitly hidden.
        /// </summary>
        public bool GetBannerVisibility(Banner banner) => Preferences.Default.Get($"Banner{banner}", true);

        public void SetAppLaunchCount(int count) => Preferences.Default.Set(APP_LAUNCH_COUNT_KEY, count);

        /// <summary>
        /// Returns 0 before the first SetAppLaunchCount.
        /// </summary>
        public int GetAppLaunchCount() => Preferences.Default.Get(APP_LAUNCH_COUNT_KEY, 0);
    }
}
