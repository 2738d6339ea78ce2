/*
 * Declares calls that open the app's screens, each returning a Task, with parameters carrying the
 * data the screen opens with. Several screens have overloads whose shorter forms leave out a
 * trailing argument such as a nullable detail object, a flag or a labelling function. GoBack and
 * NavigateByType are not tied to one screen.
 */
using Valsano.Common;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Valsano.Core.Framework;

/// <summary>
/// Opens each screen of the app with the data it needs, and goes back.
/// </summary>
public interface INavigator
{
	/// <summary>
	/// Animated defaults to true, so GoBack animates unless false is passed.
	/// </summary>
	Task GoBack(bool animated = true);
	/// <summary>
	/// The destination is chosen from a Type value rather than by a named method.
	/// </summary>
	Task NavigateByType(Type type);
	Task NavigateToFindClub();
	Task NavigateToManageClubs();
	Task NavigateToChallengeOptions();
	Task NavigateToAuth();
	Task NavigateToManageFriends();
	Task NavigateToEventPlannerOptions();
	Task NavigateToCreateLeague();
	Task NavigateToJoinLeague();
	Task NavigateToFindLeague();
	Task NavigateToSpecialEvents();
	Task NavigateToPaceCalculator();
	Task NavigateToStatistics();
	Task NavigateToCustomChallengeType();
	Task NavigateToLeaguesHelp();
	Task NavigateToNotes();
	Task NavigateToSignIn();
	Task NavigateToFindChallenge();
	Task NavigateToManageAccount();
	Task NavigateToChallenge(ValsanonerDetailed valsanoner);
	Task NavigateToSearchValsanos(SearchValsanosNavigationArgs args);
	/// <summary>
	/// The three profile overloads each add one argument: first a ValsanonerDetailed that may be
	/// null, then a disableFollow flag.
	/// </summary>
	Task NavigateToProfile(string name, string barcode);
	Task NavigateToProfile(string name, string barcode, ValsanonerDetailed? valsanonerDetailed);
	Task NavigateToProfile(string name, string barcode, ValsanonerDetailed? valsanonerDetailed, bool disableFollow);
	Task NavigateToCompare(string theirBarcode);
	/// <summary>
	/// Results open either by event name and run number or by a ValsanoLocation alone.
	/// </summary>
	Task NavigateToResults(string eventName, int runNumber);
	Task NavigateToResults(ValsanoLocation location);
	/// <summary>
	/// The first summary overload passes a location and a results list; the others pass an event
	/// name, with an optional achievements list that may be null.
	/// </summary>
	Task NavigateToResultSummary(ValsanoLocation location, int runNumber, string date, string barcode, List<ValsanoResult> results);
	Task NavigateToResultSummary(string eventName, int runNumber, string date, string barcode);
	Task NavigateToResultSummary(string eventName, int runNumber, string date, string barcode, List<Achievement>? achievements);
	Task NavigateToCancellations(string eventName, string eventShortName);
	Task NavigateToVolunteer(string email, ValsanoVolunteerRoster roster, string eventShortName);
	Task NavigateToWriteReview(int eventId, string eventShortName);
	Task NavigateToReviews(int eventId, string eventShortName);
	Task NavigateToReviewImages(string eventShortName, List<ReviewImage>? images);
	/// <summary>
	/// Each chart opener has an overload taking a Func from double to string as YAxisLabeler, which
	/// may be null; the shorter overload takes none.
	/// </summary>
	Task NavigateToLineChart(string title, List<LineChartItem> items);
	Task NavigateToLineChart(string title, List<LineChartItem> items, Func<double, string>? YAxisLabeler);
	Task NavigateToCandlestickChart(string title, List<CandlestickChartItem> items);
	Task NavigateToCandlestickChart(string title, List<CandlestickChartItem> items, Func<double, string>? YAxisLabeler);
	Task NavigateToUsers(bool isUserMode);
	Task NavigateToNENDY(List<MapLocation> locations, Position position);
	Task NavigateToNewsItem(string url, string title);
	Task NavigateToMap(ValsanonerDetailed valsanonerDetailed);
	/// <summary>
	/// A map can also open with MapNavigationArgs, and the basic map needs only
	/// BasicMapNavigationArgs.
	/// </summary>
	Task NavigateToMap(ValsanonerDetailed valsanonerDetailed, MapNavigationArgs args);
	Task NavigateToBasicMap(BasicMapNavigationArgs args);
	Task NavigateToEvent(ValsanonerDetailed valsanonerDetailed, string eventShortName);
	Task NavigateToEventHistory(List<ValsanoEventHistorySummary> summaries, string eventShortName);
	Task NavigateToCourse(ValsanoLocation valsanoLocation);
	Task NavigateToEventSchedule(ValsanoLocation valsanoLocation);
	Task NavigateToLeague(string leagueCode, string leagueName);
	/// <summary>
	/// Items open for a custom challenge type, optionally with a CustomChallenge to edit, which may
	/// be null.
	/// </summary>
	Task NavigateToCustomChallengeItems(CustomChallengeType customChallengeType);
	Task NavigateToCustomChallengeItems(CustomChallengeType customChallengeType, CustomChallenge? challengeToEdit);
	Task NavigateToRunCongrats(bool showForRuns, bool showForVolunteers);
	Task NavigateToVolunteerSummary(string atheleteName, string eventShortName, int runNumber, string eventDate, string roleName, List<Achievement>? achievements);
	Task NavigateToBarcode(User athlete);
	Task NavigateToReport(string itemId, string type);
	Task NavigateToEventSurvey(ValsanoLocation location);
	Task NavigateToEventDetailedStatistics(ValsanoLocation location);
	Task NavigateToFastestAthletes(int eventId);
	Task NavigateToEventAgeCategoryRecords(ValsanoLocation location);
	Task NavigateToEventAgeGradeRecords(int eventId);
	Task NavigateToEventClubFastestAthletes(int eventId, string groupId);
	Task NavigateToMapOptions(Position userPosition);
	Task NavigateToEventOverview(List<ValsanoResult> results, string eventShortName, DateTime date, int runNumber);
	Task NavigateToCustomChallengeHelp(CustomChallengeType customChallengeType);
	Task NavigateToSubscribeToChallenge(CustomChallenge challenge);
	Task NavigateToPBs(ValsanonerDetailed valsanonerDetailed);
	Task NavigateToAgeGrade(ValsanonerDetailed valsanonerDetailed);
	Task NavigateToWilsonIndex(ValsanonerDetailed valsanonerDetailed, int floatingWilsonIndexNumber, int floatWilsonIndexStartNumber);
	Task NavigateToValsanosByYear(ValsanonerDetailed valsanoner);
	/// <summary>
	/// The selector reads one int from each ValsanonerRecentSummary in the list.
	/// </summary>
	Task NavigateToFinishPositions(string title, List<ValsanonerRecentSummary> valsanos, Func<ValsanonerRecentSummary, int> propertySelector);
	Task NavigateToVolunteerRoles(ValsanonerDetailed valsanoner);
	Task NavigateToTouristStreak(ValsanonerDetailed valsanoner, string title, List<Event> events);
	Task NavigateToAgeCategoryRecords(ValsanonerDetailed valsanoner);
	/// <summary>
	/// The index type is a nullable string, so null may be passed for it.
	/// </summary>
	Task NavigateToIndexChallenge(int index, ValsanonerDetailed valsanoner, string? indexType);
}
