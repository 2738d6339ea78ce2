/*
 * Draws one square per Saturday of a chosen year, coloured by a runner's entries, and lets the
 * user step between years. Setting the bindable runner merges its Valsano and volunteer entries
 * into events grouped by year. Each redraw then groups that year's events by date and adds a
 * bordered square to Items for every Saturday. The previous and next buttons shift the year and
 * redraw, and each draw updates their enabled state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Valsano.Common;
using Valsano.Themes;

namespace Valsano.Controls;

public partial class AttendanceChart : ContentView
{
    /// <summary>
    /// Setting a new runner rebuilds the per-year event index and resets the view to the current
    /// year; values that are not a ValsanonerDetailed, including null, leave the chart unchanged.
    /// </summary>
    public static readonly BindableProperty ValsanonerProperty =
        BindableProperty.Create(
            nameof(Valsanoner),
            typeof(ValsanonerDetailed),
            typeof(AttendanceChart),
            propertyChanged: OnItemsChanged);

    /// <summary>
    /// The year on display; the buttons move it by one, and setting a runner resets it to the
    /// current year.
    /// </summary>
    int _currentYear;
    /// <summary>
    /// Events keyed by calendar year, with no key for a year that has no events.
    /// </summary>
    Dictionary<int, List<Event>> _eventsByYear = new();

    public AttendanceChart()
    {
        InitializeComponent();
    }

    public ValsanonerDetailed Valsanoner
    {
        get => (ValsanonerDetailed)GetValue(ValsanonerProperty);
        set => SetValue(ValsanonerProperty, value);
    }

    #region Private Methods

    static void OnItemsChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var item = bindable as AttendanceChart;
        if (newValue is not ValsanonerDetailed newRunner) return;
        if (item == null || newRunner == null) return;
        item._currentYear = DateTime.Now.Year;

        item._eventsByYear = newRunner.AllValsanos.Select(x => Event.FromValsano(x))
            .Concat(newRunner.VolunteerSummariesDetailed.Select(x => Event.FromVolunteer(x)))
            .GroupBy(x => x.Date.Year)
            .ToDictionary(x => x.Key, x => x.ToList());
        item.DisplayForCurrentYear();
    }

    void Prev_Button_Clicked(object sender, EventArgs e)
    {
        _currentYear--;
        DisplayForCurrentYear();
    }

    void Next_Button_Clicked(object sender, EventArgs e)
    {
        _currentYear++;
        DisplayForCurrentYear();
    }

    void DisplayForCurrentYear()
    {
        Items.Clear();

        var startDate = new DateTime(_currentYear, 1, 1);

        // Moves forward to the year's first Saturday; for example, if 1 January is a Wednesday,
        // three days are added.
        while (startDate.DayOfWeek != DayOfWeek.Saturday)
        {
            startDate = startDate.AddDays(1);
        }

        // Lookups use each Saturday's midnight value, so an event matches only when its Date
        // equals that value exactly.
        var events = _eventsByYear.ContainsKey(_currentYear) ? 
            _eventsByYear[_currentYear].GroupBy(x => x.Date).ToDictionary(x => x.Key, x => x.ToList()) : 
            new Dictionary<DateTime, List<Event>>();

        while (startDate.Year == _currentYear)
        {
            var colour = Colors.Transparent;
            if (events.TryGetValue(startDate, out var result))
            {
                // A positive Position counts as a Valsano entry and zero as volunteering; if every
                // event on a date has a negative Position, the square falls through to red.
                var anyValsanos = result.Any(x => x.Position > 0);
                var anyVolunteers = result.Any(x => x.Position == 0);
                
                colour = anyValsanos && anyVolunteers ? Colours.ColourPrimaryLabelColour :
                        anyValsanos ? Color.FromArgb("#FF648FFF") :
                        anyVolunteers ? Colors.Orange :
                        Colors.Red;
            } 
            else if (startDate.Date < DateTime.Now.Date)
            {
                // A past Saturday with no events is red, while today and future dates stay
                // transparent.
                colour = Colors.Red;
            }

            var frame = new Frame
            {
                HasShadow = false,
                BorderColor = Colours.GreyLabelColour,
                Padding = 1,
                WidthRequest = 25,
                HeightRequest = 25,
                BackgroundColor = colour
            };
            
            Items.Children.Add(frame);

            // Steps a week at a time until the date passes into the next year, giving 52 or 53
            // squares.
            startDate = startDate.AddDays(7);
        }

        YearLabel.Text = _currentYear.ToString();
        // Previous stays enabled only while an earlier year with events exists, and Next stops at
        // the current year.
        PrevButton.IsEnabled = _eventsByYear.Any() && _eventsByYear.Min(x => x.Key) < _currentYear;
        NextButton.IsEnabled = _currentYear < DateTime.Now.Year;
    }

    #endregion
}
