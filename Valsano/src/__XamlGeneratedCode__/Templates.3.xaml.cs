/*
 * Builds, in code, the visual tree for one data template item: a bold date, a three-column grid of
 * location, role and event number, a row of chips for event type and achievements, and a closing
 * separator. Every shown value comes from a binding path resolved against the item's binding
 * context, so the method only creates and arranges controls and reads no data itself. Styles are
 * attached by resource key as dynamic resources, so those keys must be reachable at runtime, and a
 * later change to them restyles items already built. The warning icon's click is wired through
 * Caliburn.Micro's message attachment, not through a handler here.
 */
using Caliburn.Micro.Maui;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Valsano.Controls;

namespace __XamlGeneratedCode__ {

    public partial class __Type682CA0D1527B921A : ResourceDictionary {

        private sealed partial class ci {

            /// <summary>
            /// Creates a new layout on every call, so each templated item gets its own controls;
            /// the binding context is not set here and must come from whoever uses the returned
            /// object.
            /// </summary>
            internal object LoadDataTemplate() {
                VerticalStackLayout result = new VerticalStackLayout();
                // Only top padding is set, which spaces each item from the separator that ends the
                // item above it.
                result.Padding = new Thickness(0, 10, 0, 0);

                Label dateLabel = new Label();
                dateLabel.SetBinding(Label.TextProperty, "FormattedDate");
                dateLabel.SetDynamicResource(VisualElement.StyleProperty, "BlackLabelStyle");
                // Font size and weight are local values, so in MAUI they take precedence over the
                // same setters in the dynamic style.
                dateLabel.FontSize = 16D;
                dateLabel.FontAttributes = FontAttributes.Bold;
                dateLabel.Margin = new Thickness(0, 0, 0, 10);
                result.Children.Add(dateLabel);

                Grid detailsGrid = new Grid();
                // The three star columns share the width equally; for example, a 300-unit-wide
                // grid gives each column 100 units.
                detailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                detailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                detailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                VerticalStackLayout locationColumn = new VerticalStackLayout();
                // The column index is an attached value on the child, so it holds whether it is
                // set before or after the child is added to the grid.
                Grid.SetColumn(locationColumn, 0);

                Label locationCaption = new Label();
                locationCaption.Text = "Location";
                locationCaption.SetDynamicResource(VisualElement.StyleProperty, "GreyLabelStyle");
                locationCaption.FontSize = 10D;
                locationCaption.HorizontalTextAlignment = TextAlignment.Center;
                locationColumn.Children.Add(locationCaption);

                Label locationLabel = new Label();
                locationLabel.SetBinding(Label.TextProperty, "Location");
                locationLabel.SetDynamicResource(VisualElement.StyleProperty, "BlackLabelStyle");
                locationLabel.FontSize = 16D;
                locationLabel.HorizontalTextAlignment = TextAlignment.Center;
                locationColumn.Children.Add(locationLabel);

                detailsGrid.Children.Add(locationColumn);

                VerticalStackLayout roleColumn = new VerticalStackLayout();
                Grid.SetColumn(roleColumn, 1);

                Label roleCaption = new Label();
                roleCaption.Text = "Role";
                roleCaption.SetDynamicResource(VisualElement.StyleProperty, "GreyLabelStyle");
                roleCaption.FontSize = 10D;
                roleCaption.HorizontalTextAlignment = TextAlignment.Center;
                roleColumn.Children.Add(roleCaption);

                Label roleLabel = new Label();
                roleLabel.SetBinding(Label.TextProperty, "Role");
                roleLabel.SetDynamicResource(VisualElement.StyleProperty, "BlackLabelStyle");
                roleLabel.FontSize = 16D;
                roleLabel.HorizontalTextAlignment = TextAlignment.Center;
                roleColumn.Children.Add(roleLabel);

                detailsGrid.Children.Add(roleColumn);

                VerticalStackLayout eventNumberColumn = new VerticalStackLayout();
                Grid.SetColumn(eventNumberColumn, 2);

                Label eventNumberCaption = new Label();
                eventNumberCaption.Text = "Event Number";
                eventNumberCaption.SetDynamicResource(VisualElement.StyleProperty, "GreyLabelStyle");
                eventNumberCaption.FontSize = 10D;
                eventNumberCaption.HorizontalTextAlignment = TextAlignment.Center;
                eventNumberColumn.Children.Add(eventNumberCaption);

                // Keeps the run number and the warning icon side by side and centres them as one
                // group under the caption.
                HorizontalStackLayout eventNumberRow = new HorizontalStackLayout();
                eventNumberRow.HorizontalOptions = LayoutOptions.Center;

                Label runNumberLabel = new Label();
                runNumberLabel.SetBinding(Label.TextProperty, "RunNumber");
                runNumberLabel.SetDynamicResource(VisualElement.StyleProperty, "BlackLabelStyle");
                runNumberLabel.FontSize = 16D;
                eventNumberRow.Children.Add(runNumberLabel);

                ImageButton warningButton = new ImageButton();
                warningButton.Source = ImageSource.FromFile("alert_circle_orange.png");
                // When the bound value is false the icon is hidden and takes no space, so the run
                // number stays centred on its own.
                warningButton.SetBinding(VisualElement.IsVisibleProperty, "ShowEventNumberWarning");
                warningButton.WidthRequest = 15D;
                warningButton.HeightRequest = 15D;
                warningButton.Margin = new Thickness(5, 0, 0, 0);
                warningButton.BackgroundColor = Colors.Transparent;
                // Caliburn.Micro parses this string at runtime to run an action named
                // ShowVolunteerEventNumberWarning when Clicked fires, so renaming the action
                // requires updating this text.
                warningButton.SetValue(Message.AttachProperty, "[Event Clicked] = [Action ShowVolunteerEventNumberWarning]");
                eventNumberRow.Children.Add(warningButton);

                eventNumberColumn.Children.Add(eventNumberRow);
                detailsGrid.Children.Add(eventNumberColumn);
                result.Children.Add(detailsGrid);

                HorizontalStackLayout chipsRow = new HorizontalStackLayout();
                chipsRow.Margin = new Thickness(0, 10, 0, 5);

                // The chip shows one view through Content, so the label is assigned as content
                // rather than added as a child.
                Chip eventTypeChip = new Chip();
                eventTypeChip.SetDynamicResource(VisualElement.StyleProperty, "ChipStyle");

                Label eventTypeLabel = new Label();
                eventTypeLabel.SetBinding(Label.TextProperty, "EventTypeName");
                eventTypeLabel.SetDynamicResource(VisualElement.StyleProperty, "WhiteLabelStyle");
                eventTypeLabel.FontSize = 12D;
                eventTypeLabel.HorizontalTextAlignment = TextAlignment.Center;
                eventTypeChip.Content = eventTypeLabel;
                chipsRow.Children.Add(eventTypeChip);

                Chip achievementsChip = new Chip();
                achievementsChip.SetDynamicResource(VisualElement.StyleProperty, "ChipStyle");
                // Hiding this chip removes it from the horizontal row, so the event type chip
                // stays alone at the start.
                achievementsChip.SetBinding(VisualElement.IsVisibleProperty, "HasAchievements");

                HorizontalStackLayout achievementsRow = new HorizontalStackLayout();

                Image trophyImage = new Image();
                // The image source follows the app theme: the first file is used in light mode,
                // the second in dark mode, and it switches when the theme changes.
                trophyImage.SetAppTheme<ImageSource>(Image.SourceProperty, "trophy_light.png", "trophy_dark.png");
                trophyImage.HeightRequest = 14D;
                trophyImage.WidthRequest = 14D;
                achievementsRow.Children.Add(trophyImage);

                Label achievementsLabel = new Label();
                achievementsLabel.SetBinding(Label.TextProperty, "TotalAchievements");
                achievementsLabel.SetDynamicResource(VisualElement.StyleProperty, "WhiteLabelStyle");
                achievementsLabel.FontSize = 12D;
                achievementsLabel.HorizontalTextAlignment = TextAlignment.Center;
                // Vertical centring lines the count up with the 14-unit trophy image.
                achievementsLabel.VerticalTextAlignment = TextAlignment.Center;
                achievementsRow.Children.Add(achievementsLabel);

                achievementsChip.Content = achievementsRow;
                chipsRow.Children.Add(achievementsChip);
                result.Children.Add(chipsRow);

                BoxView separator = new BoxView();
                // The separator's size and colour come only from its style, because nothing is set
                // locally.
                separator.SetDynamicResource(VisualElement.StyleProperty, "SeparatorStyle");
                result.Children.Add(separator);

                return result;
            }
        }
    }
}
