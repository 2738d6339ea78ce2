/*
 * Volunteering tab that lists volunteer summaries assigned from outside and lets the user re-sort
 * them. Filter asks for a sort key through the dialog provider and replaces the list with a sorted
 * copy. SelectionChanged clears the selection. Each list assignment also refreshes NoData, so the
 * empty state follows the list.
 */
using Valsano.Common;
using Valsano.Core.Framework;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Valsano.ViewModels
{
    public class EventVolunteerViewModel : TabViewModel
    {
        VolunteerSummary _selectedVolunteer;
        public VolunteerSummary SelectedVolunteer
        {
            get => _selectedVolunteer;
            set
            {
                _selectedVolunteer = value;
                NotifyOfPropertyChange(() => SelectedVolunteer);
            }
        }

        IEnumerable<VolunteerSummary> _volunteers;
        public IEnumerable<VolunteerSummary> Volunteers
        {
            get => _volunteers;
            set
            {
                _volunteers = value;
                NotifyOfPropertyChange(() => Volunteers);
                NotifyOfPropertyChange(() => NoData);
            }
        }

        /// <summary>
        /// True for a null list as well as an empty one, so the empty state shows before any list
        /// is assigned.
        /// </summary>
        public bool NoData => Volunteers == null || !Volunteers.Any();

        readonly IDialogProvider _dialogProvider;

        public EventVolunteerViewModel(IDialogProvider dialogProvider)
        {
            _dialogProvider = dialogProvider;
            DisplayName = "Volunteering tab";
            Icon = "volunteer.png";
        }

        public async Task Filter()
        {
            var selection = await _dialogProvider.ShowAlert("Sort", new List<string> { "Date", "Role" });

            // Date sorts newest first and Role sorts by role name ascending. Any other answer
            // keeps the current order. Both sorts expect Volunteers to be set already.
            if (selection == "Date")
                Volunteers = Volunteers.OrderByDescending(x => x.Date).ToList();
            else if (selection == "Role")
                Volunteers = Volunteers.OrderBy(x => x.RoleName).ToList();
        }

        public void SelectionChanged()
        {
            SelectedVolunteer = null;
        }
    }
}
