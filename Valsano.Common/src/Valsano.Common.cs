/*
 * Lists the challenge kinds as one enumeration, numbered from zero in declaration order.
 */
using System.Diagnostics.CodeAnalysis;

namespace Valsano.Common
{
	public enum ValsanoChallengeType
	{
		/// <summary>
		/// Later members count up from this zero, so inserting or reordering them changes their
		/// numeric values.
		/// </summary>
		Alphabeteer = 0,
		ChristmasDay,
		CompassClub,
		CowellClub,
		FreyneClub,
		GroundhogDay,
		Jetsetter,
		Monthly,
		Namely,
		FestiveDouble,
		Pirates,
		Regionnaire,
		StayingAlive,
		StopwatchBingo,
		PositionBingo,
		DateBingo,
		TheFullPonty,
		Tourist,
		Voluntary,
		WhereItAllStarted,
		SingleTon,
		DoubleTon,
		ValsanoObsessive,
		Valsano,
		VolunteerOfAllTrades,
		Snakes,
		Fibonacci,
		WeWereHere,
		Primes,
		Palindrome,
		VolunteerObsessive,
		VolunteerTourist,
		VolunteerRatio
	}
}
