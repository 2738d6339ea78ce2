/*
 * Builds the view for one bound result entry: a header with the date and a medal image, a grid of
 * captioned values, a row of pill-shaped tags, and a closing separator. CreateField, CreateTag and
 * CreateTagLabel build the repeated pieces. All styles and colours go through FindStaticResource,
 * which searches parentValues first and then the application resources. Bindings name paths only,
 * so the shown values come from whatever BindingContext the returned view is given.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace __XamlGeneratedCode__
{
    public partial class __Type06b1f87bc6fa4980a1563c53693a6ecc : ResourceDictionary
    {
        private sealed partial class f
        {
            internal object LoadDataTemplate()
            {
                // The root stacks header, details, tags and separator vertically, in the order
                // they are added below.
                var root = new StackLayout { Padding = new Thickness(10d, 10d, 10d, 0d) };

                var header = new Grid();
                // The Star column takes all width left over for the date label, while the Auto
                // column sizes to the medal image, pushing it to the right edge.
                header.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                header.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                var dateLabel = new Label
                {
                    Style = (Style)FindStaticResource("BlackLabelStyle"),
                    FontSize = 16d,
                    FontAttributes = FontAttributes.Bold,
                    Margin = new Thickness(0d, 0d, 0d, 10d)
                };
                dateLabel.SetBinding(Label.TextProperty, "FormattedDate");
                header.Children.Add(dateLabel);

                var medalImage = new Image { Source = "medal.png" };
                Grid.SetColumn(medalImage, 1);
                // The medal is shown or hidden from the bound PB value rather than being added
                // conditionally.
                medalImage.SetBinding(VisualElement.IsVisibleProperty, "PB");
                AutomationProperties.SetHelpText(medalImage, "New PB");
                header.Children.Add(medalImage);
                root.Children.Add(header);

                // Two Auto rows by three equal Star columns give a 2x3 grid; each CreateField call
                // positions its own cell through its row and column arguments.
                var details = new Grid();
                details.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                details.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                details.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                details.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                details.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                details.Children.Add(CreateField("Location", "Location", 0, 0, true));
                details.Children.Add(CreateField("Time", "FormattedTime", 0, 1, true));
                details.Children.Add(CreateField("Position", "FormattedPosition", 0, 2, true));
                details.Children.Add(CreateField("Age Grade", "AgeGrade", 1, 0, true));
                details.Children.Add(CreateField("Pace", "Pace", 1, 1, true));
                // Passing false leaves this one value at the style's font size instead of 16,
                // unlike the other five fields.
                details.Children.Add(CreateField("Event Number", "EventNumber", 1, 2, false));
                root.Children.Add(details);

                var tags = new StackLayout { Orientation = StackOrientation.Horizontal };
                Grid.SetRow(tags, 1);

                // Each tag is a Frame wrapping a single label; this one shows the bound
                // EventTypeName text.
                var eventTypeTag = CreateTag();
                var eventTypeLabel = CreateTagLabel();
                eventTypeLabel.SetBinding(Label.TextProperty, "EventTypeName");
                eventTypeTag.Content = eventTypeLabel;
                tags.Children.Add(eventTypeTag);

                var assistedTag = CreateTag();
                // Binding visibility on the Frame rather than the label hides the whole pill,
                // background included, when IsAssisted is false.
                assistedTag.SetBinding(VisualElement.IsVisibleProperty, "IsAssisted");
                var assistedLabel = CreateTagLabel();
                assistedLabel.Text = "assisted";
                assistedTag.Content = assistedLabel;
                tags.Children.Add(assistedTag);
                root.Children.Add(tags);

                var separator = new BoxView { Style = (Style)FindStaticResource("SeparatorStyle") };
                root.Children.Add(separator);

                return root;
            }

            /// <summary>
            /// Returns a caption-over-value pair with both centred, already carrying its grid row
            /// and column so the caller only adds it to the grid.
            /// </summary>
            private StackLayout CreateField(string caption, string valuePath, int row, int column, bool largeValue)
            {
                var field = new StackLayout();
                Grid.SetRow(field, row);
                Grid.SetColumn(field, column);

                field.Children.Add(new Label
                {
                    Text = caption,
                    Style = (Style)FindStaticResource("GreyLabelStyle"),
                    FontSize = 10d,
                    HorizontalTextAlignment = TextAlignment.Center
                });

                var valueLabel = new Label { Style = (Style)FindStaticResource("BlackLabelStyle") };
                if (largeValue)
                {
                    valueLabel.FontSize = 16d;
                }
                valueLabel.HorizontalTextAlignment = TextAlignment.Center;
                valueLabel.SetBinding(Label.TextProperty, valuePath);
                field.Children.Add(valueLabel);

                return field;
            }

            private Frame CreateTag()
            {
                // A missing ColourPrimary key throws from FindStaticResource, and a value that is
                // not a Color fails the cast.
                return new Frame
                {
                    CornerRadius = 10f,
                    BackgroundColor = (Color)FindStaticResource("ColourPrimary"),
                    HasShadow = false,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Start,
                    Padding = new Thickness(8d, 2d, 8d, 2d),
                    Margin = new Thickness(0d, 6d, 0d, 0d)
                };
            }

            private Label CreateTagLabel()
            {
                // The initializer sets Style before TextColor, and the local white TextColor takes
                // precedence over any colour the grey style sets.
                return new Label
                {
                    Style = (Style)FindStaticResource("GreyLabelStyle"),
                    FontSize = 12d,
                    TextColor = Color.White,
                    HorizontalTextAlignment = TextAlignment.Center
                };
            }

            /// <summary>
            /// Resolves a resource key by searching each ResourceDictionary in parentValues in
            /// order, then the application resources.
            /// </summary>
            private object FindStaticResource(string key)
            {
                // The first dictionary holding the key wins, so earlier entries shadow later ones
                // and the application level; items that are not ResourceDictionary are skipped.
                foreach (object parent in parentValues)
                {
                    if (parent is ResourceDictionary dictionary && dictionary.TryGetValue(key, out object value))
                    {
                        return value;
                    }
                }

                // Application.Current is checked first, so lookups without a running application
                // skip straight to the exception.
                if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out object appValue))
                {
                    return appValue;
                }

                // Any unresolved key aborts the whole LoadDataTemplate call, since no helper
                // catches this exception.
                throw new KeyNotFoundException("StaticResource not found for key " + key);
            }
        }
    }
}
