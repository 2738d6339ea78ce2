/*
 * Builds in code the view tree for one list item: a vertical stack holding a header with a bound
 * date and a medal image, a two-row, three-column grid of caption-over-value cells, a horizontal
 * row of rounded badges, and a separator. LoadDataTemplate assembles the tree, calling
 * CreateResultCell for each of the six grid cells and CreateBadge for each badge. Text and
 * visibility come from bindings to properties of the item's binding context. Styles and the badge
 * colour are dynamic resources, looked up by key once the elements sit in a tree that provides
 * those resources.
 */
namespace __XamlGeneratedCode__
{
    using Xamarin.Forms;

    public partial class __Type06b1f87bc6fa4980a1563c53693a6ecc : ResourceDictionary
    {
        private sealed partial class g
        {
            /// <summary>
            /// Each call returns a fresh tree, so every item gets its own elements; the root
            /// StackLayout is returned typed as object.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var root = new StackLayout
                {
                    Padding = new Thickness(10, 10, 10, 0)
                };

                // The star column takes all width the auto column leaves, so the date fills the
                // left and the medal sits at the right edge.
                var headerGrid = new Grid();
                headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                // With no Grid.SetColumn call, this label stays in the default column 0.
                var dateLabel = new Label();
                dateLabel.SetBinding(Label.TextProperty, "FormattedDate");
                // FontSize, FontAttributes and Margin are set locally after the style, so they
                // take precedence over any values the style gives those properties.
                dateLabel.SetDynamicResource(VisualElement.StyleProperty, "BlackLabelStyle");
                dateLabel.FontSize = 16;
                dateLabel.FontAttributes = FontAttributes.Bold;
                dateLabel.Margin = new Thickness(0, 0, 0, 10);
                headerGrid.Children.Add(dateLabel);

                var medalImage = new Image
                {
                    Source = "medal.png"
                };
                Grid.SetColumn(medalImage, 1);
                // The medal shows only while the item's bound PB value is true.
                medalImage.SetBinding(VisualElement.IsVisibleProperty, "PB");
                // Gives assistive technology a description for an image that has no text of its
                // own.
                AutomationProperties.SetHelpText(medalImage, "New PB");
                headerGrid.Children.Add(medalImage);

                root.Children.Add(headerGrid);

                // Three star columns split the width equally, so at 300 units wide each column
                // gets 100; the two auto rows size to their tallest cell.
                var resultGrid = new Grid();
                resultGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                resultGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                resultGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                resultGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                resultGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                resultGrid.Children.Add(CreateResultCell(0, 0, "Location", "Location", 16));
                resultGrid.Children.Add(CreateResultCell(0, 1, "Time", "FormattedTime", 16));
                resultGrid.Children.Add(CreateResultCell(0, 2, "Position", "FormattedPosition", 16));
                resultGrid.Children.Add(CreateResultCell(1, 0, "Age Grade", "AgeGrade", 16));
                resultGrid.Children.Add(CreateResultCell(1, 1, "Pace", "Pace", 16));
                // Null leaves this value at the style's or default font size, while the other five
                // cells use 16.
                resultGrid.Children.Add(CreateResultCell(1, 2, "Gender Position", "GenderPosition", null));

                root.Children.Add(resultGrid);

                var badgeLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal
                };
                Grid.SetRow(badgeLayout, 1);

                var eventTypeLabel = new Label();
                eventTypeLabel.SetBinding(Label.TextProperty, "EventTypeName");
                badgeLayout.Children.Add(CreateBadge(eventTypeLabel));

                var assistedLabel = new Label
                {
                    Text = "assisted"
                };
                // The binding goes on the frame rather than the label, so the whole badge hides
                // when IsAssisted is false.
                var assistedBadge = CreateBadge(assistedLabel);
                assistedBadge.SetBinding(VisualElement.IsVisibleProperty, "IsAssisted");
                badgeLayout.Children.Add(assistedBadge);

                root.Children.Add(badgeLayout);

                var separator = new BoxView();
                separator.SetDynamicResource(VisualElement.StyleProperty, "SeparatorStyle");
                root.Children.Add(separator);

                return root;
            }

            /// <summary>
            /// Sets the cell's row and column as attached properties only; the caller must still
            /// add it to the grid's Children. The caption is fixed text and valuePath is a binding
            /// path.
            /// </summary>
            private static StackLayout CreateResultCell(int row, int column, string caption, string valuePath, double? valueFontSize)
            {
                var cell = new StackLayout();
                Grid.SetRow(cell, row);
                Grid.SetColumn(cell, column);

                var captionLabel = new Label
                {
                    Text = caption
                };
                captionLabel.SetDynamicResource(VisualElement.StyleProperty, "GreyLabelStyle");
                captionLabel.FontSize = 10;
                captionLabel.HorizontalTextAlignment = TextAlignment.Center;
                cell.Children.Add(captionLabel);

                var valueLabel = new Label();
                valueLabel.SetBinding(Label.TextProperty, valuePath);
                valueLabel.SetDynamicResource(VisualElement.StyleProperty, "BlackLabelStyle");
                // An explicit size overrides the style only when a value is given.
                if (valueFontSize.HasValue)
                {
                    valueLabel.FontSize = valueFontSize.Value;
                }
                valueLabel.HorizontalTextAlignment = TextAlignment.Center;
                cell.Children.Add(valueLabel);

                return cell;
            }

            /// <summary>
            /// Changes the style, font size, text colour and alignment of the passed label,
            /// overwriting whatever the caller set for those properties, but keeps its text and
            /// bindings.
            /// </summary>
            private static Frame CreateBadge(Label content)
            {
                var badge = new Frame
                {
                    CornerRadius = 10f
                };
                badge.SetDynamicResource(VisualElement.BackgroundColorProperty, "ColourPrimary");
                badge.HasShadow = false;
                // Start alignment makes the frame fit its content instead of stretching across the
                // row.
                badge.HorizontalOptions = LayoutOptions.Start;
                badge.VerticalOptions = LayoutOptions.Start;
                badge.Padding = new Thickness(8, 2, 8, 2);
                badge.Margin = new Thickness(0, 6, 0, 0);

                content.SetDynamicResource(VisualElement.StyleProperty, "GreyLabelStyle");
                content.FontSize = 12;
                // Set after the style, so the badge text is white on the primary-coloured
                // background whatever colour the style gives.
                content.TextColor = Color.White;
                content.HorizontalTextAlignment = TextAlignment.Center;
                badge.Content = content;

                return badge;
            }
        }
    }
}
