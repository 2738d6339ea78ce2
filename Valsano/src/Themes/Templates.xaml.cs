/*
 * Loads the resources declared in XAML and registers one more template under
 * FriendValsanoTemplate. The nested EventSummaryTemplate builds an event summary card in code. The
 * card has a bold date, a two-by-two grid of week, runs, best time and pace, an event-type chip
 * and a separator. Its labels bind by property name to their binding context, and FindStyle looks
 * up their styles in the application resources by key.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Valsano.Common;
using Valsano.Controls;

namespace Valsano.Themes;

public partial class Templates : ResourceDictionary
{
    /// <summary>
    /// Loads the templates written in Templates.xaml, then adds the one built in code
    /// (FriendValsanoTemplate, Templates.FriendResultTemplate.cs).
    /// </summary>
    public Templates()
    {
        InitializeComponent();
        // Added after InitializeComponent, so the entries declared in XAML already exist; Add
        // throws if the XAML also declares this key.
        Add("FriendValsanoTemplate", CreateFriendResultTemplate());
    }

    private sealed partial class EventSummaryTemplate
    {
        /// <summary>
        /// Returns a new layout on every call. Bindings are set by path only, so they resolve
        /// against whatever BindingContext the layout later receives.
        /// </summary>
        internal object LoadDataTemplate()
        {
            var layout = new VerticalStackLayout
            {
                Padding = new Thickness(0, 10, 0, 0)
            };

            var dateLabel = new Label
            {
                Style = FindStyle("BlackLabelStyle"),
                FontSize = 16,
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(0, 0, 0, 10)
            };
            dateLabel.SetBinding(Label.TextProperty, nameof(Event.FormattedDate));
            layout.Children.Add(dateLabel);

            var statsGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto)
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Star)
                }
            };
            // Arguments are row then column: Week sits top-left and Runs top-right, with Best Time
            // and Pace on the second row.
            statsGrid.Children.Add(CreateStatistic("Week", nameof(Event.Week), 0, 0));
            statsGrid.Children.Add(CreateStatistic("Runs", nameof(Event.RunCount), 0, 1));
            statsGrid.Children.Add(CreateStatistic("Best Time", nameof(Event.FormattedTime), 1, 0));
            statsGrid.Children.Add(CreateStatistic("Pace", nameof(Event.Pace), 1, 1));
            layout.Children.Add(statsGrid);

            var eventTypeLabel = new Label
            {
                Style = FindStyle("WhiteLabelStyle"),
                FontSize = 12,
                HorizontalTextAlignment = TextAlignment.Center
            };
            eventTypeLabel.SetBinding(Label.TextProperty, nameof(Event.EventTypeName));

            var chip = new Chip
            {
                Style = FindStyle("ChipStyle"),
                Content = eventTypeLabel
            };

            // The chip sits in a horizontal stack, so it sizes to its content instead of filling
            // the width of the vertical layout.
            var chipRow = new HorizontalStackLayout
            {
                Margin = new Thickness(0, 10, 0, 5)
            };
            chipRow.Children.Add(chip);
            layout.Children.Add(chipRow);

            layout.Children.Add(new BoxView { Style = FindStyle("SeparatorStyle") });

            return layout;
        }

        private static VerticalStackLayout CreateStatistic(string caption, string valuePath, int row, int column)
        {
            var statistic = new VerticalStackLayout();
            // Row and column are attached properties set on the stack itself, which the grid reads
            // once the stack is added to its Children.
            Grid.SetRow(statistic, row);
            Grid.SetColumn(statistic, column);

            statistic.Children.Add(new Label
            {
                Text = caption,
                Style = FindStyle("GreyLabelStyle"),
                FontSize = 10,
                HorizontalTextAlignment = TextAlignment.Center
            });

            var valueLabel = new Label
            {
                Style = FindStyle("BlackLabelStyle"),
                FontSize = 16,
                HorizontalTextAlignment = TextAlignment.Center
            };
            valueLabel.SetBinding(Label.TextProperty, valuePath);
            statistic.Children.Add(valueLabel);

            return statistic;
        }

        private static Style? FindStyle(string key)
        {
            // Returns null when there is no current application, when the key is missing, or when
            // the value is not a Style; a null Style leaves the element with its default look.
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var value))
                return value as Style;

            return null;
        }
    }
}
