/*
 * User preferences bundled in one object, with nested challenge, planner and map settings. The
 * constructor fills in the defaults: metric units, the barcode brightness boost switched on, empty
 * favourite and club lists, and new nested settings objects, so none of these start null.
 * SelectedCountry is not set by the constructor and so starts null.
 */
using System.Collections.Generic;

namespace Valsano.Common
{
    public class Settings
    {
        public List<ValsanoFavourite> ValsanoFavourites { get; set; }
        public UnitsOfMeasure UnitsOfMeasure { get; set; }
        public bool IncreaseBrightnessForBarcode { get; set; }
        public List<ValsanoClub> ValsanoClubs { get; set; }
        public ChallengeSettings ChallengeSettings { get; set; }
        public EventPlannerSettings EventPlannerSettings { get; set; }
        public MapSettings MapSettings { get; set; }
        public string SelectedCountry { get; set; }

        public Settings()
        {
            ValsanoFavourites = new List<ValsanoFavourite>();
            UnitsOfMeasure = UnitsOfMeasure.Metric;
            IncreaseBrightnessForBarcode = true;
            ValsanoClubs = new List<ValsanoClub>();
            ChallengeSettings = new ChallengeSettings();
            EventPlannerSettings = new EventPlannerSettings();
            MapSettings = new MapSettings();
        }
    }
}
