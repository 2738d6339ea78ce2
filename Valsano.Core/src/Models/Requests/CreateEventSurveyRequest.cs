/*
 * Carries one answer per survey topic (dogs, buggies, toilets, terrain, elevation and laps), each
 * in its own survey type.
 */
using Valsano.Common;

namespace Valsano.Core.Models.Requests
{
    public class CreateEventSurveyRequest
    {
        public EventSurveyDogs Dogs { get; set; }
        public EventSurveyBuggies Buggies { get; set; }
        public EventSurveyToilets Toilets { get; set; }
        public EventSurveyTerrain Terrain { get; set; }
        public EventSurveyElevation Elevation { get; set; }
        public EventSurveyLaps Laps { get; set; }
    }
}
