/*
 * Names the fixed root-level files; FileStorage saves each as its member name plus ".json".
 */
namespace Valsano.Data
{
    public enum Filename
    {
        Profiles,
        Settings,
        Cancellations,
        FriendsFeed,
        Stats,
        EventPlanner,
        CustomChallenges,
        Supporters,
        Notes,
        GeneralStats
    }
}
