/*
 * Defines a shared data template for one event entry, built in code rather than markup. The
 * template holds a factory that creates a new view tree each time it is invoked. Each tree has a
 * bold date heading, a three-column grid of captioned location, time and pace values, a chip
 * showing the event type name, and a closing separator. The value labels bind by path to the
 * item's binding context, so items must expose FormattedDate, Location, FormattedTime, Pace and
 * EventTypeName.
 */
using Caliburn.Micro.Maui;
using Microsoft.Maui.Controls;
using Valsano.Common;
using Valsano.Controls;

namespace Valsano.Themes;

public partial class Templates : ResourceDictionary
{
	/// <summary>
	/// Static and readonly, so every Templates instance and every consumer share this one template
	/// object, assigned exactly once by the static constructor.
	/// </summary>
	public static readonly DataTemplate EventTemplate;
	
	/// <summary>
	/// Runs before Templates is first used. It only stores the factory; the style lookups inside it
	/// happen later, each time the factory builds a view.
	/// </summary>
	static Templates()
	{
		// Each call to this factory yields a fresh layout, so item views never share controls.
		EventTemplate = new DataTemplate(() =>
		{
			VerticalStackLayout stack = new ()
                {
    				Padding = new Thickness(0, 10, 0, 0)
                };
            
            // The dictionary indexer throws if the style key is missing, so BlackLabelStyle and
            // the other keys used below must be in the application resources whenever a view is
            // built.
            Label eventDate = new ()
            {
                Style = (Style)Application.Current.Resources["BlackLabelStyle"],
                FontSize = 16,
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(0, 0, 0, 10)
            };
            // A binding with no Source resolves against the view's BindingContext, which the
            // hosting item control sets to the item being shown.
            eventDate.SetBinding(Label.TextProperty, new Binding()
            {
                Path = "FormattedDate"
            });
            
            stack.Children.Add(eventDate);

            // Three star columns split the width equally; a 300-unit row gives each column 100.
            Grid grid = new ()
            {
                ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Star }
                    }
            };


            VerticalStackLayout location = new ();
            // Without the column setting, all three stacks would land in column 0 and overlap.
            Grid.SetColumn(location, 0);
            
            Label locationLabel = new ()
            {
                Text = "Location",
                Style = (Style)Application.Current.Resources["GreyLabelStyle"],
                FontSize = 10,
                HorizontalTextAlignment = TextAlignment.Center
            };
            
            location.Children.Add(locationLabel);
            
            Label locationText = new()
            {
                Style = (Style)Application.Current.Resources["BlackLabelStyle"],
                FontSize = 16,
                HorizontalTextAlignment = TextAlignment.Center
            };
            
            locationText.SetBinding(Label.TextProperty, new Binding()
            {
                Path = "Location"
            });

            location.Children.Add(locationText); 
            
            grid.Children.Add(location);
            
            // Same caption-over-value pattern as the location column, placed in the middle column.
            VerticalStackLayout time = new();
            Grid.SetColumn(time, 1);
            
            Label timeLabel = new()
            {
                Text = "Time",
                Style = (Style)Application.Current.Resources["GreyLabelStyle"],
                FontSize = 10,
                HorizontalTextAlignment = TextAlignment.Center
            };
            
            time.Children.Add(timeLabel);
            
            Label timeText = new()
            {
                Style = (Style)Application.Current.Resources["BlackLabelStyle"],
                FontSize = 16,
                HorizontalTextAlignment = TextAlignment.Center
            };
            
            timeText.SetBinding(Label.TextProperty, new Binding()
            {
                Path = "FormattedTime"
            });
            
            time.Children.Add(timeText);
            
            grid.Children.Add(time);
            
            // Third column repeats the pattern for pace.
            VerticalStackLayout pace = new VerticalStackLayout();
            Grid.SetColumn(pace, 2);
            
            Label paceLabel = new()
            {
                Text = "Pace",
                Style = (Style)Application.Current.Resources["GreyLabelStyle"],
                FontSize = 10,
                HorizontalTextAlignment = TextAlignment.Center
            };
            
            pace.Children.Add(paceLabel);
            
            Label paceText = new()
            {
                Style = (Style)Application.Current.Resources["BlackLabelStyle"],
                FontSize = 16,
                HorizontalTextAlignment = TextAlignment.Center
            };
            
            paceText.SetBinding(Label.TextProperty, new Binding()
            {
                Path = "Pace"
            });

            pace.Children.Add(paceText);
            
            grid.Children.Add(pace);
            
            stack.Children.Add(grid);
            
            // Holds the chip in a horizontal stack, which gives the chip its own content width
            // rather than stretching it across the row.
            HorizontalStackLayout eventType = new()
            {
                Margin = new Thickness(0, 10, 0, 5)
            };
            
            Chip eventTypeChip = new ()
            {
                Style = (Style)Application.Current.Resources["ChipStyle"]
            };
            
            Label chipText = new ()
            {
                Style = (Style)Application.Current.Resources["WhiteLabelStyle"],
                FontSize = 12,
                HorizontalTextAlignment = TextAlignment.Center
            };
            
            chipText.SetBinding(Label.TextProperty, new Binding()
            {
                Path = "EventTypeName"
            });

            // The chip shows the bound label as its content.
            eventTypeChip.Content = chipText;
            eventType.Children.Add(eventTypeChip);
            
            stack.Children.Add(eventType);

            // Added last, so the separator falls between one event and the next in a list.
            BoxView separator = new ()
            {
                Style = (Style)Application.Current.Resources["SeparatorStyle"]
            };
            
            stack.Children.Add(separator);
            
            return stack;
        });
	}
}
