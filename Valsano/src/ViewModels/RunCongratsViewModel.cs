/*
 * Builds the text, club images and achievement list for a congratulations screen about the
 * signed-in user's latest run and latest volunteer stint. On activation it reads the signed-in
 * valsanoner from the session manager and treats the first entry of AllValsanos and of
 * VolunteerSummariesDetailed as the most recent. It then fills bindable properties that raise
 * change notifications for the view. ShowForRuns and ShowForVolunteers must be set before
 * activation, or the matching section stays hidden. The cached run and volunteer entries are later
 * reused to pick the location for the review and survey actions.
 */
using Caliburn.Micro;
using Valsano.Core.Framework;
using Valsano.Core.Managers;
using Valsano.Common;
using System.Collections.Generic;
using static System.Math;
using Image = Valsano.Common.Image;

namespace Valsano.ViewModels;

public class RunCongratsViewModel : Screen {
	private readonly INavigator _navigationService;
	private readonly IValsanoSessionManager _valsanoSessionManager;
	private readonly IValsanoLocationManager _valsanoLocationManager;

	private string _runSummary;
	public string RunSummary {
		get { return _runSummary; }
		set {
			_runSummary = value;
			NotifyOfPropertyChange(() => RunSummary);
		}
	}

	private string _volunteerSummary;
	public string VolunteerSummary {
		get { return _volunteerSummary; }
		set {
			_volunteerSummary = value;
			NotifyOfPropertyChange(() => VolunteerSummary);
		}
	}

	private string _time;
	public string Time {
		get { return _time; }
		set {
			_time = value;
			NotifyOfPropertyChange(() => Time);
		}
	}

	private string _overallPosition;
	public string OverallPosition {
		get { return _overallPosition; }
		set {
			_overallPosition = value;
			NotifyOfPropertyChange(() => OverallPosition);
		}
	}

	private string _genderPosition;
	public string GenderPosition {
		get { return _genderPosition; }
		set {
			_genderPosition = value;
			NotifyOfPropertyChange(() => GenderPosition);
		}
	}

	private string _ageGrade;
	public string AgeGrade {
		get { return _ageGrade; }
		set {
			_ageGrade = value;
			NotifyOfPropertyChange(() => AgeGrade);
		}
	}

	private string _pb;
	public string PB {
		get { return _pb; }
		set {
			_pb = value;
			NotifyOfPropertyChange(() => PB);
		}
	}

	private string _newAgeGrade;
	public string NewAgeGrade {
		get { return _newAgeGrade; }
		set {
			_newAgeGrade = value;
			NotifyOfPropertyChange(() => NewAgeGrade);
		}
	}

	private string _fastestTimeThisYear;
	public string FastestTimeThisYear {
		get { return _fastestTimeThisYear; }
		set {
			_fastestTimeThisYear = value;
			NotifyOfPropertyChange(() => FastestTimeThisYear);
		}
	}

	private Image _runClubImage;
	public Image RunClubImage {
		get { return _runClubImage; }
		set {
			_runClubImage = value;
			NotifyOfPropertyChange(() => RunClubImage);
		}
	}

	private Image _volunteerClubImage;
	public Image VolunteerClubImage {
		get { return _volunteerClubImage; }
		set {
			_volunteerClubImage = value;
			NotifyOfPropertyChange(() => VolunteerClubImage);
		}
	}

	private List<Achievement> _achievements;
	public List<Achievement> Achievements {
		get { return _achievements; }
		set {
			_achievements = value;
			NotifyOfPropertyChange(() => Achievements);
		}
	}

	private bool _runSummaryVisible = false;
	public bool RunSummaryVisible {
		get { return _runSummaryVisible; }
		set {
			_runSummaryVisible = value;
			NotifyOfPropertyChange(() => RunSummaryVisible);
		}
	}

	private bool _volunteerSummaryVisible = false;
	public bool VolunteerSummaryVisible {
		get { return _volunteerSummaryVisible; }
		set {
			_volunteerSummaryVisible = value;
			NotifyOfPropertyChange(() => VolunteerSummaryVisible);
		}
	}

	/// <summary>
	/// Set true when the run's GenderPosition is 0, which also stops the gender, age-grade and
	/// new-age-grade lines from being filled.
	/// </summary>
	private bool _hideAgeGrade = false;
	public bool HideAgeGrade {
		get { return _hideAgeGrade; }
		set {
			_hideAgeGrade = value;
			NotifyOfPropertyChange(() => HideAgeGrade);
		}
	}

	/// <summary>
	/// Plain properties with no change notification; they are read only in OnActivateAsync, so they
	/// must be set before activation.
	/// </summary>
	public bool ShowForRuns { get; set; }
	public bool ShowForVolunteers { get; set; }

	/// <summary>
	/// Filled in OnActivateAsync and read again by GetLocation; null when the matching list is
	/// empty.
	/// </summary>
	private ValsanonerRecentSummary _mostRecentRun;
	private VolunteerSummary _mostRecentVolunteer;

	public RunCongratsViewModel (INavigator navigationService, IValsanoSessionManager valsanoSessionManager,
			IValsanoLocationManager valsanoLocationManager) {
		_navigationService = navigationService;
		_valsanoSessionManager = valsanoSessionManager;
		_valsanoLocationManager = valsanoLocationManager;
		DisplayName = "Congratulations";
		// Starts with empty images so the view binds to a non-null value until a new club is
		// actually joined.
		RunClubImage = new Image ();
		VolunteerClubImage = new Image ();
	}

	protected override Task OnActivateAsync (CancellationToken cancellationToken) {
		ValsanonerDetailed valsanoner = _valsanoSessionManager.SignedInValsanoner;

		// FirstOrDefault yields null on an empty list, which skips that whole section below.
		_mostRecentRun = valsanoner.AllValsanos.FirstOrDefault ();
		_mostRecentVolunteer = valsanoner.VolunteerSummariesDetailed.FirstOrDefault ();

		List<Achievement> achievements = new List<Achievement> ();

		if (_mostRecentRun != null && ShowForRuns) {
			// A deferred query, evaluated again at each Any, OrderBy and First; it holds every
			// earlier run at the same event, leaving out the most recent entry itself.
			var runsAtSameEvent = valsanoner.AllValsanos
				.Where (x => x.ShortName == _mostRecentRun.ShortName && !(x == _mostRecentRun));

			// True on a first visit or a strictly faster time: earlier times 25:00 and 24:30 with
			// a new 24:10 give true, while a tie at 24:30 gives false.
			bool isNewPb = !runsAtSameEvent.Any () || (_mostRecentRun.Time < runsAtSameEvent
				.OrderBy (x => x.Time)
				.First ()
				.Time);

			// Same rule for age grade: it must be strictly higher than the best earlier grade at
			// this event, or this must be the first visit.
			bool isNewBestAgeGrade = !runsAtSameEvent.Any () || (_mostRecentRun.AgeGrade > runsAtSameEvent
				.OrderByDescending (x => x.AgeGrade)
				.First ()
				.AgeGrade);

			// The set includes the most recent run, so First never faces an empty sequence. The
			// sort is stable and the most recent entry comes first in the list, so on a tied best
			// grade it is picked and the flag is true.
			bool isValsanoPb = valsanoner.AllValsanos
				.Where (x => x.EventType == _mostRecentRun.EventType)
				.OrderByDescending (x => x.AgeGrade)
				.First () == _mostRecentRun;

			// Compares times only, so another run this year with the same time also makes this
			// true. The filter always keeps the most recent run when it was run this year. If it
			// was run in an earlier year and no run of that type exists this year, the result is
			// false.
			bool isFastestThisYear = valsanoner.AllValsanos
				.Where (x => x.Date.Year == DateTime.Now.Year && x.EventType == _mostRecentRun.EventType)
				.OrderBy (x => x.Time)
				.FirstOrDefault ()
				?.Time == _mostRecentRun.Time;

			// Both counts include today's run: 12 runs in total with 3 at this event read "12th
			// valsano and your 3rd at …".
			RunSummary = $"Great work on completing your {GetOrdinal (valsanoner.AllValsanos.Count)} valsano and your {GetOrdinal (valsanoner.AllValsanos.Where (x => x.ShortName == _mostRecentRun.ShortName).Count ())} at {_mostRecentRun.ShortName} today";
			Time = "• Your time was " + _mostRecentRun.FormattedTime;
			OverallPosition = $"• You finished in {GetOrdinal (_mostRecentRun.OverallPosition)} place out of {_mostRecentRun.TotalAthletes} overall";
			// A gender position of 0 is read as no gender or age-grade data for this run.
			HideAgeGrade = _mostRecentRun.GenderPosition == 0;

			if (!HideAgeGrade) {
				GenderPosition = "• You were " + GetOrdinal (_mostRecentRun.GenderPosition) + " in your gender";
				AgeGrade = "• You achieved an age-graded score of " + _mostRecentRun.FormattedAgeGrade;
			}

			// The fallback branch only runs when isNewPb is false, which means earlier runs exist
			// here, so First has an element.
			PB = isNewPb ? "• Well done on a new PB at this event" : "• Your PB here remains at " + runsAtSameEvent.OrderBy (x => x.Time).First ().FormattedTime;
			// Appends to the line built above, using the run's own PB flag rather than the
			// comparisons computed here.
			PB += _mostRecentRun.PB ? " and on a new valsano PB!" : string.Empty;

			if (!HideAgeGrade) {
				// The two parts are chosen independently, so the second phrase can be added even
				// when the first is empty.
				NewAgeGrade = isNewBestAgeGrade ? "• Well done on a new best age grade at this event" : string.Empty;
				NewAgeGrade += isValsanoPb ? " and on a new best valsano age grade!" : string.Empty;
			}

			FastestTimeThisYear = isFastestThisYear ? "• Well done on your fastest time this year" : string.Empty;

			// Valsano runs are checked against the count of Valsano-type entries together with
			// IsJunior. Any other event type is checked against the count of JuniorValsano
			// entries.
			bool joinedNewRunClub = (_mostRecentRun.EventType == EventType.Valsano ?
				ValsanoClubsCalculator.HasJoinedNewRunClub (valsanoner.AllValsanos.Where (x => x.EventType == EventType.Valsano).Count (), valsanoner.IsJunior)
				: ValsanoClubsCalculator.HasJoinedNewJuniorRunClub (valsanoner.AllValsanos.Where (x => x.EventType == EventType.JuniorValsano).Count ()));

			// When no new club is joined, RunClubImage keeps the empty image set in the
			// constructor.
			if (joinedNewRunClub) {
				RunClubImage = _mostRecentRun.EventType == EventType.Valsano ?
					ValsanoClubsCalculator.GetValsanoClubRunImage (valsanoner.AllValsanos.Where (x => x.EventType == EventType.Valsano).Count (), valsanoner.IsJunior)
					: ValsanoClubsCalculator.GetValsanoJuniorClubRunImage (valsanoner.AllValsanos.Where (x => x.EventType == EventType.JuniorValsano).Count ());
			}

			// Run and volunteer achievements are gathered into one list that is published once at
			// the end.
			achievements.AddRange (_mostRecentRun.Achievements);

			RunSummaryVisible = true;
		}

		if (_mostRecentVolunteer != null && ShowForVolunteers) {
			// Counts every volunteer entry at the same event, including today's, so a first stint
			// gives 1 and reads "1st time".
			int numberVisit = valsanoner.VolunteerSummariesDetailed
				.Where (x => x.EventShortName == _mostRecentVolunteer.EventShortName).Count ();

			VolunteerSummary = $"Thanks for volunteering today at {_mostRecentVolunteer.EventShortName} for the {GetOrdinal (numberVisit)} time. Your efforts are greatly appreciated by us all and help make valsano possible";

			// Club membership is judged from VolunteerCredits, not from the number of volunteer
			// entries.
			bool joinedNewVolunteerClub = ValsanoClubsCalculator.HasJoinedNewVolunteerClub (valsanoner.VolunteerCredits, valsanoner.IsJunior);

			if (joinedNewVolunteerClub) {
				VolunteerClubImage = ValsanoClubsCalculator.GetValsanoClubVolunteerImage (valsanoner.VolunteerCredits, valsanoner.IsJunior);
			}

			achievements.AddRange (_mostRecentVolunteer.Achievements);

			VolunteerSummaryVisible = true;
		}

		// Assigning a fresh list through the setter raises a single change notification for the
		// whole collection.
		Achievements = new List<Achievement> (achievements);

		return base.OnActivateAsync (cancellationToken);
	}

	public async Task Close () {
		await _navigationService.GoBack (true);
	}

	/// <summary>
	/// Does nothing when no location is found for today's run or volunteer stint.
	/// </summary>
	public async Task NavigateToWriteReview () {
		ValsanoLocation location = GetLocation ();

		if (location != null) {
			await _navigationService.NavigateToWriteReview (location.Id, location.ShortName);
		}
	}

	// The event must have been on the same day as valsano day
	public async Task NavigateToEventSurvey () {
		ValsanoLocation location = GetLocation ();

		if (location != null) {
			await _navigationService.NavigateToEventSurvey (location);
		}
	}

	/// <summary>
	/// A run dated today takes precedence over a volunteer entry dated today; if neither matches,
	/// an empty string is looked up. The match is exact equality with today's date at midnight.
	/// </summary>
	private ValsanoLocation GetLocation () {
		string location = _mostRecentRun != null && _mostRecentRun.Date == DateTime.Now.Date ?
			_mostRecentRun.Name : (_mostRecentVolunteer != null && _mostRecentVolunteer.Date == DateTime.Now.Date ?
			_mostRecentVolunteer.EventName : string.Empty);

		return _valsanoLocationManager.GetLocation (location);
	}

	/// <summary>
	/// If the tens digit is 1 the suffix is always "th": 13 gives Floor(1.3) = 1, so "13th", and
	/// 111 gives 11 % 10 = 1, so "111th". Otherwise the last digit decides, so 22 becomes "22nd".
	/// </summary>
	private string GetOrdinal (int number) {
		int lastDigit = number % 10;

		if (Floor (number / 10.0f) % 10 == 1) {
			return number + "th";
		}

		switch (lastDigit) {
			case 1:
				return number + "st";
			case 2:
				return number + "nd";
			case 3:
				return number + "rd";
			default:
				return number + "th";
		}
	}
}
