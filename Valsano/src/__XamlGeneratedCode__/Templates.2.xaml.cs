/*
 * Builds the visual tree for one result entry: a header with a bound date and two visibility-bound
 * badges, a two-row, three-column grid of titled stat cells, a row of chips, and a separator.
 * LoadDataTemplate assembles the tree from top to bottom and hands the repeated pieces to
 * CreateStat and CreateChipLabel. Every style comes through FindResource, which searches
 * parentValues and then the application resources, so a style resolves only if one of those holds
 * its key when the template loads. All data arrives through string-path bindings against whatever
 * binding context the returned root receives.
 */
#pragma warning disable
#pragma warning disable CS1591

using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Valsano.Controls;

namespace __XamlGeneratedCode__
{
    public partial class __Type682CA0D1527B921A : global::Microsoft.Maui.Controls.ResourceDictionary
    {
        private sealed partial class cd
        {
            /// <summary>
            /// Each call returns a fresh tree, so every item gets its own controls. The bindings
            /// stay unresolved until the root is given a binding context or inherits one from its
            /// host.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var root = new VerticalStackLayout
                {
                    Padding = new Thickness(0, 10, 0, 0)
                };

                // Column 0 is star-sized, so the date takes the remaining width, while the Auto
                // column 1 is only as wide as the badge stack.
                var header = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Auto }
                    }
                };

                var dateLabel = new Label
                {
                    Style = (Style)FindResource("BlackLabelStyle"),
                    FontSize = 16,
                    FontAttributes = FontAttributes.Bold,
                    Margin = new Thickness(0, 0, 0, 10)
                };
                Grid.SetColumn(dateLabel, 0);
                dateLabel.SetBinding(Label.TextProperty, "FormattedDate");
                header.Children.Add(dateLabel);

                var badges = new VerticalStackLayout();
                Grid.SetColumn(badges, 1);

                var personalBestLabel = new Label
                {
                    Text = "New PB!",
                    TextColor = Color.FromRgb(226, 17, 69),
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 12
                };
                // The badge text is fixed and only its visibility is bound, so the PB value has to
                // be usable as a bool. Both badges can show at once, stacked vertically in column
                // 1.
                personalBestLabel.SetBinding(VisualElement.IsVisibleProperty, "PB");
                badges.Children.Add(personalBestLabel);

                var firstTimerLabel = new Label
                {
                    Text = "First Timer!",
                    TextColor = Color.FromRgb(110, 194, 77),
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 12
                };
                firstTimerLabel.SetBinding(VisualElement.IsVisibleProperty, "IsFirstTimer");
                badges.Children.Add(firstTimerLabel);

                header.Children.Add(badges);
                root.Children.Add(header);

                var stats = new Grid
                {
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto }
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Star }
                    }
                };

                // The arguments are title, binding path, row and column. For example, ("Time",
                // "FormattedTime", 0, 1) puts a cell in row 0, middle column, whose value label
                // binds to FormattedTime.
                stats.Children.Add(CreateStat("Location", "Location", 0, 0));
                stats.Children.Add(CreateStat("Time", "FormattedTime", 0, 1));
                stats.Children.Add(CreateStat("Position", "FormattedPosition", 0, 2));
                stats.Children.Add(CreateStat("Age Grade", "AgeGrade", 1, 0));
                stats.Children.Add(CreateStat("Pace", "Pace", 1, 1));
                stats.Children.Add(CreateStat("Event Number", "RunNumber", 1, 2));
                root.Children.Add(stats);

                var chips = new HorizontalStackLayout
                {
                    Margin = new Thickness(0, 10, 0, 5)
                };

                // Unlike the assisted and achievements chips, this chip has no visibility binding,
                // so it appears in every item.
                var eventTypeChip = new Chip
                {
                    Style = (Style)FindResource("ChipStyle")
                };
                var eventTypeLabel = CreateChipLabel();
                eventTypeLabel.SetBinding(Label.TextProperty, "EventTypeName");
                eventTypeChip.Content = eventTypeLabel;
                chips.Children.Add(eventTypeChip);

                var assistedChip = new Chip
                {
                    Style = (Style)FindResource("ChipStyle")
                };
                assistedChip.SetBinding(VisualElement.IsVisibleProperty, "IsAssisted");
                var assistedLabel = CreateChipLabel();
                assistedLabel.Text = "assisted";
                assistedChip.Content = assistedLabel;
                chips.Children.Add(assistedChip);

                var achievementsChip = new Chip
                {
                    Style = (Style)FindResource("ChipStyle")
                };
                achievementsChip.SetBinding(VisualElement.IsVisibleProperty, "HasAchievements");

                var achievementsContent = new HorizontalStackLayout();

                var trophyImage = new Image
                {
                    HeightRequest = 14,
                    WidthRequest = 14
                };
                // Uses trophy_light.png under the light theme and trophy_dark.png under the dark
                // theme, and follows theme changes at runtime.
                trophyImage.SetAppTheme<ImageSource>(Image.SourceProperty, "trophy_light.png", "trophy_dark.png");
                achievementsContent.Children.Add(trophyImage);

                var achievementsLabel = CreateChipLabel();
                achievementsLabel.VerticalTextAlignment = TextAlignment.Center;
                achievementsLabel.SetBinding(Label.TextProperty, "TotalAchievements");
                achievementsContent.Children.Add(achievementsLabel);

                achievementsChip.Content = achievementsContent;
                chips.Children.Add(achievementsChip);

                root.Children.Add(chips);

                var separator = new BoxView
                {
                    Style = (Style)FindResource("SeparatorStyle")
                };
                root.Children.Add(separator);

                return root;
            }

            /// <summary>
            /// Sets the cell's Grid row and column before returning it, so the caller only has to
            /// add it to the stats grid. Row and column must fit the two rows and three columns
            /// defined there.
            /// </summary>
            private VerticalStackLayout CreateStat(string title, string valuePath, int row, int column)
            {
                var cell = new VerticalStackLayout();
                Grid.SetRow(cell, row);
                Grid.SetColumn(cell, column);

                var titleLabel = new Label
                {
                    Text = title,
                    Style = (Style)FindResource("GreyLabelStyle"),
                    FontSize = 10,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                cell.Children.Add(titleLabel);

                var valueLabel = new Label
                {
                    Style = (Style)FindResource("BlackLabelStyle"),
                    FontSize = 16,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                valueLabel.SetBinding(Label.TextProperty, valuePath);
                cell.Children.Add(valueLabel);

                return cell;
            }

            /// <summary>
            /// All three chips use this helper so their text looks the same. Callers set Text or a
            /// binding on the returned label afterwards.
            /// </summary>
            private Label CreateChipLabel()
            {
                return new Label
                {
                    Style = (Style)FindResource("WhiteLabelStyle"),
                    FontSize = 12,
                    HorizontalTextAlignment = TextAlignment.Center
                };
            }

            /// <summary>
            /// Returns the first match in parentValues order, so a key found on an earlier entry
            /// hides the same key on later entries and in the application dictionary.
            /// </summary>
            private object FindResource(string key)
            {
                foreach (var parent in parentValues)
                {
                    // An entry can be a ResourceDictionary that is searched directly, or a
                    // VisualElement whose Resources are searched. Any other kind of entry is
                    // skipped.
                    if (parent is ResourceDictionary dictionary && dictionary.TryGetValue(key, out var value))
                        return value;
                    if (parent is VisualElement element && element.Resources.TryGetValue(key, out value))
                        return value;
                }

                // The application dictionary is the last place searched. The null check covers the
                // case where no Application is current.
                if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var applicationValue))
                    return applicationValue;

                // Callers cast this null to Style, and the cast succeeds, so a missing key only
                // loses the styling.
                return null;
            }
        }
    }
}
