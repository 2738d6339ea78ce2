/*
 * Shows a Monday-first month grid of day buttons and commits the tapped day to the bindable Date
 * only on OK. Setting Date, by binding or by Ok_Clicked, resets the selected day and shown month
 * and redraws the 42 buttons built once in the constructor. Paging changes only _currentMonth, and
 * OK and Cancel both run Command.
 */
using System.Windows.Input;

namespace Valsano.Controls;

public partial class DatePicker : ContentView
{
    public static readonly BindableProperty DateProperty =
        BindableProperty.Create("Date", typeof(DateTime), typeof(DatePicker), null, BindingMode.TwoWay, null, OnDateChanged);


    public DateTime Date
    {
        get => (DateTime)GetValue(DateProperty);
        set => SetValue(DateProperty, value);
    }

    /// <summary>
    /// Drops the time part so Render's comparison against midnight cell dates can match, and moves
    /// the view to that date's month.
    /// </summary>
    private static void OnDateChanged(BindableObject bindable, object oldValue, object? newValue)
    {
        DatePicker sender = (DatePicker)(bindable as DatePicker)!;

        if (newValue is DateTime dateTime)
        {
            sender._selectedDate = dateTime.Date;
            sender._currentMonth = new DateTime(dateTime.Year, dateTime.Month, 1);
            sender.Render();
        }
    }

    public static readonly BindableProperty CommandProperty =
        BindableProperty.Create("Command", typeof(ICommand), typeof(DatePicker), null, BindingMode.OneWay);


    public ICommand Command
    {
        get => (ICommand)GetValue(CommandProperty);
        set => SetValue(CommandProperty, value);
    }

    private DateTime _selectedDate = DateTime.Now;
    /// <summary>
    /// Render reads only the year and month of this value.
    /// </summary>
    private DateTime _currentMonth = DateTime.Now;

    private readonly List<Button> _buttons = [];

    public DatePicker()
	{
		InitializeComponent();

        // Fills grid rows 1 to 6, wrapping after column 6. Six weeks fit a 31-day month starting
        // Sunday, whose days land on indexes 6 to 36. The buttons stay hidden until Render runs.
        var row = 1;
        var col = 0;
        for (int i = 0; i < 7 * 6; i++)
        {
            var button = new Button() { IsVisible = false };
            button.Clicked += Date_Clicked;
            Grid.SetRow(button, row);
            Grid.SetColumn(button, col);
            Calendar.Children.Add(button);
            _buttons.Add(button);

            col++;

            if (col > 6)
            {
                row++;
                col = 0;
            }
        }
	}

    private void Render()
    {
        var cur = new DateTime(_currentMonth.Year, _currentMonth.Month, 1);
        // For a month starting on Wednesday this gives 3 - 1 = 2, so buttons 0 and 1 stay blank.
        var firstDayIndex = (int)cur.DayOfWeek - 1;  //sunday = 0, starting on monday

        if(firstDayIndex < 0)
        {
            firstDayIndex = 6;
        }

        var noOfDays = DateTime.DaysInMonth(cur.Year, cur.Month);

        for(int i = 0; i < _buttons.Count; i++) 
        {
            // cur advances only on visible buttons, walking day 1 to the month's last day.
            if (i < firstDayIndex || i>=(firstDayIndex+ noOfDays)) { _buttons[i].IsVisible = false; }
            else
            {
                _buttons[i].IsVisible = true;
                _buttons[i].Text = cur.Date.Day.ToString();
                _buttons[i].Style = cur == _selectedDate ? (Style)Resources["CalendarItemSelectedStyle"] : (Style)Resources["CalendarItemStyle"];
                cur = cur.AddDays(1);
            }
        }

        DateFormatted.Text = _selectedDate.ToString("ddd, MMM d");
        MonthYearLabel.Text = _currentMonth.ToString("MMMM yyyy");

    }

    private void Previous_Clicked(object sender, EventArgs e)
    {
        _currentMonth = _currentMonth.AddMonths(-1);
        Render();
    }

    private void Next_Clicked(object sender, EventArgs e)
    {
        _currentMonth = _currentMonth.AddMonths(1);
        Render();
    }

    private void Cancel_Clicked(object sender, EventArgs e)
    {
        // Leaves Date as it was, so a tapped day is kept only in _selectedDate.
        Command?.Execute(null);
    }

    private void Ok_Clicked(object sender, EventArgs e)
    {
        // The assignment raises OnDateChanged, which redraws before Command runs.
        Date = _selectedDate;
        Command?.Execute(null);
    }

    private void Date_Clicked(object sender, EventArgs e)
    {
        var sendingButton = (Button)sender;

        foreach(var button in _buttons)
        {
            if(sendingButton.Text == button.Text)
            {
                button.Style = (Style)Resources["CalendarItemSelectedStyle"];
            }
            else
            {
                button.Style = (Style)Resources["CalendarItemStyle"];

            }
        }

        // The day comes from the button text and the month from the page being shown.
        _selectedDate = new DateTime(_currentMonth.Year, _currentMonth.Month, int.Parse(sendingButton.Text));
        DateFormatted.Text = _selectedDate.ToString("ddd, MMM dd");
    }
}
