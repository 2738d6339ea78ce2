/*
 * Picks a DataTemplate for an Event by its EventType, using templates assigned through the public
 * properties.
 */
using Microsoft.Maui.Controls;
using Valsano.Common;

namespace Valsano.Selectors
{
    public class EventDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate Valsano { get; set; }
        public DataTemplate NotValsano { get; set; }
        public DataTemplate Freedom { get; set; }
        public DataTemplate Volunteer { get; set; }
        public DataTemplate Challenge { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // The cast throws if the item is not an Event.
            var valsano = (Event)item;

            // Junior events share the Valsano template.
            if(valsano.EventType == EventType.Valsano || valsano.EventType == EventType.JuniorValsano)
            {
                return Valsano;
            }

            if(valsano.EventType == EventType.NotValsano)
            {
                return NotValsano;
            }

            if(valsano.EventType == EventType.Freedom)
            {
                return Freedom;
            }

            if(valsano.EventType == EventType.Challenge)
            {
                return Challenge;
            }
            
            // Any type not matched above, Volunteer included, falls through to the Volunteer
            // template.
            return Volunteer;
        }
    }
}
