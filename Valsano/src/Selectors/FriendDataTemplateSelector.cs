using Microsoft.Maui.Controls;
using Valsano.Common;

namespace Valsano.Selectors
{
    public class FriendDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate Valsano { get; set; }
        public DataTemplate Volunteer { get; set; }

        /// <summary>
        /// Item must be an Event; only volunteering gets its own template and every other type uses
        /// Valsano.
        /// </summary>
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            var friendEvent = (Event)item;
            if (friendEvent.EventType == EventType.Volunteer)
            {
                return Volunteer;
            }

            return Valsano;
        }
    }
}
