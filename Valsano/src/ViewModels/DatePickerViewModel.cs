/*
 * Holds the date chosen in a bottom sheet and reports each change to SelectedDate;
 * DateSelectedCommand calls RaiseCompleted and only then sets IsOpen to false, which closes the
 * sheet.
 */
using System.Windows.Input;

namespace Valsano.ViewModels
{
    public class DatePickerViewModel : BottomSheetViewModel
    {
        private DateTime _selectedDate;
            
        public DateTime SelectedDate
        {
            get => _selectedDate;
            set
            {
                _selectedDate = value;
                NotifyOfPropertyChange(() => SelectedDate);
            }
        }

        public ICommand DateSelectedCommand { get; set; }

        public DatePickerViewModel()
        {
            DateSelectedCommand = new Command((date) =>
            {
                RaiseCompleted();
                IsOpen = false;
            });
        }
    }
}
