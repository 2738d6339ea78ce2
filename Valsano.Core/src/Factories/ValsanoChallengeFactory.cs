/*
 * Creates a fixed set of challenge builders once and hands them out as an ordered list of core
 * builders plus a map of custom builders keyed by CustomChallengeType. The location manager passed
 * in is shared by every builder that needs location data, including both custom builders. All
 * fields are readonly and set only in the constructor, so the getters can be called in any order
 * and any number of times.
 */
using System.Collections.Generic;
using Valsano.Common;
using Valsano.Core.Builders;
using Valsano.Core.Managers;

namespace Valsano.Core.Factories
{
    /// <summary>
    /// Builds every challenge builder once; the same instances are returned on every call.
    /// </summary>
    public class ValsanoChallengeFactory : IValsanoChallengeFactory
    {
        /// <summary>
        /// Read only inside the constructor, where it is handed to the builders that take it; no
        /// other member uses it.
        /// </summary>
        private readonly IValsanoLocationManager _valsanoLocationManager;
        /// <summary>
        /// Backed by an array, so enumeration yields the builders in the order they are listed in
        /// the constructor.
        /// </summary>
        private readonly IEnumerable<IValsanoChallengeBuilder> _coreChallengeBuilders;
        /// <summary>
        /// Holds exactly two entries, Custom and CustomAll; any other CustomChallengeType value has
        /// no builder here.
        /// </summary>
        private readonly IDictionary<CustomChallengeType, IValsanoCustomChallengeBuilder> _customChallengeBuilderMap;

        /// <summary>
        /// The location manager is stored and passed unchanged to five of the builders created
        /// here: three core builders and both custom builders.
        /// </summary>
        public ValsanoChallengeFactory(IValsanoLocationManager valsanoLocationManager)
        {
            _valsanoLocationManager = valsanoLocationManager;
            // Builders needing location data get the shared location manager; the rest hold no
            // dependencies.
            _coreChallengeBuilders = new IValsanoChallengeBuilder[]
            {
                new AlphabeteerChallengeBuilder(),
                new ChristmasDayChallengeBuilder(),
                new CompassClubChallengeBuilder(),
                new CowellClubChallengeBuilder(),
                new GroundhogDayChallengeBuilder(),
                new JetsetterChallengeBuilder(_valsanoLocationManager),
                new MonthlyChallengeBuilder(),
                new FestiveDoubleChallengeBuilder(),
                new PiratesChallengeBuilder(),
                new WorldTouristChallengeBuilder(_valsanoLocationManager),
                new StayingAliveChallengeBuilder(),
                new StopwatchBingoChallengeBuilder(),
                new PositionBingoChallengeBuilder(),
                new TheFullPontyChallengeBuilder(),
                new TouristChallengeBuilder(),
                new VoluntaryChallengeBuilder(),
                new WhereItAllStartedChallengeBuilder(),
                new SingleTonChallengeBuilder(),
                new DoubleTonChallengeBuilder(),
                new ValsanoObsessiveChallengeBuilder(),
                new DateBingoChallengeBuilder(),
                new FreyneClubChallengeBuilder(),
                new NamelyChallengeBuilder(),
                new ValsanoChallengeBuilder(),
                new VolunteerOfAllTradesChallengeBuilder(),
                new SnakesChallengeBuilder(),
                new WeWereHereChallengeBuilder(_valsanoLocationManager),
                new PalindromeChallengeBuilder(),
                new VolunteerRatioChallengeBuilder(),
                new TouristStreakChallengeBuilder(),
                new VolunteerTouristChallengeBuilder(),
                new OldMacDonaldChallengeBuilder(),
                new DailyChallengeBuilder()
            };
            // Each custom builder is created once, so repeated lookups of the same type return the
            // same instance.
            _customChallengeBuilderMap = new Dictionary<CustomChallengeType, IValsanoCustomChallengeBuilder>
            {
                { CustomChallengeType.Custom, new CombinedCustomChallengeBuilder(_valsanoLocationManager) },
                { CustomChallengeType.CustomAll, new CombinedAllCustomChallengeBuilder(_valsanoLocationManager) }
            };
        }

        public IEnumerable<IValsanoChallengeBuilder> GetCoreChallengeBuilders()
        {
            // Returns the stored array itself rather than a copy, so every caller sees the same
            // builders in constructor order.
            return _coreChallengeBuilders;
        }

        public IValsanoCustomChallengeBuilder GetCustomChallengeBuilder(CustomChallengeType customChallengeType)
        {
            // The indexer throws KeyNotFoundException for any type other than Combined or
            // CombinedAll.
            return _customChallengeBuilderMap[customChallengeType];
        }
    }
}
