/*
 * Draws one small bordered square for each Saturday of the current year in a wrapping row,
 * coloured by attendance. Setting Valsanoner rebuilds every square: its run and volunteer records
 * are merged and grouped by date, and each Saturday looks up its own group. Saturdays with no
 * records stay transparent if they are still ahead and turn red once past.
 */
using Microsoft.Maui.Controls;
using Valsano.Common;
using System;
using System.Linq;
using Valsano.Themes;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;

namespace Valsano.Controls;

public class Attendance : FlexLayout
{
    /// <summary>
    /// Binding is two-way, and each change calls OnItemsChanged, the only place squares are built.
    /// </summary>
    public static readonly BindableProperty ValsanonerProperty = BindableProperty.Create(
        nameof(Valsanoner), typeof (ValsanonerDetailed), typeof (Attendance), default (object), BindingMode.TwoWay, null, OnItemsChanged);

    public Attendance()
    {
        Direction = FlexDirection.Row;
        Wrap = FlexWrap.Wrap;
        AlignItems = FlexAlignItems.Center;
    }

    public ValsanonerDetailed Valsanoner
    {
        get => (ValsanonerDetailed)GetValue(ValsanonerProperty);
        set => SetValue(ValsanonerProperty, value);
    }

    static void OnItemsChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var layout = (Attendance)bindable;
        // Clearing first makes a new value replace the grid instead of appending to it; a null
        // value leaves it empty.
        layout.Children.Clear();

        if (newValue is ValsanonerDetailed valsanoner)
        {
            if (valsanoner != null)
            {
                // If January 1 is a Thursday, the loop steps two days to January 3.
                var year = DateTime.Now.Year;
                DateTime saturday = new DateTime(year, 1, 1);
                while (saturday.DayOfWeek != DayOfWeek.Saturday)
                {
                    saturday = saturday.AddDays(1);
                }

                // Grouping before ToDictionary lets several records share a date without a
                // duplicate-key error; a key matches below only if it equals the Saturday's
                // midnight value.
                var events = valsanoner.AllValsanos.Select(x => Event.FromValsano(x))
                    .Concat(valsanoner.VolunteerSummariesDetailed.Select(x => Event.FromVolunteer(x)))
                    .GroupBy(x => x.Date)
                    .ToDictionary(x => x.Key, x => x.ToList());

                while (saturday.Year == year)
                {
                    Color colour = Colors.Transparent;
                    if (events.TryGetValue(saturday, out var receivedEvents))
                    {
                        // A Position above zero counts as a run and exactly zero as volunteering;
                        // records that are neither fall through to red.
                        var hasRunvalsano = receivedEvents.Any(x => x.Position > 0);
                        var hasVolunteered = receivedEvents.Any(x => x.Position == 0);
                        if (hasRunvalsano && hasVolunteered)
                            colour = Colours.ColourPrimaryLabelColour;
                        else if (hasRunvalsano)
                            colour = Color.FromArgb("#FF648FFF");
                        else if (hasVolunteered)
                            colour = Colors.Orange;
                        else
                            colour = Colors.Red;
                    }
                    else if (saturday.Date < DateTime.Now.Date)
                    {
                        colour = Colors.Red;
                    }
                    Frame view = new Frame
                        {
                            HasShadow = false,
                            BorderColor = Colours.GreyLabelColour,
                            Padding = 1,
                            WidthRequest = 25,
                            HeightRequest = 25,
                            BackgroundColor = colour
                        };
                    layout.Children.Add(view);

                    // Stepping a week at a time ends once the date reaches the next year, giving
                    // 52 or 53 squares.
                    saturday = saturday.AddDays(7);
                }
            }
        }
    }
}
