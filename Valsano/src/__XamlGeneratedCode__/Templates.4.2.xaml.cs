/*
 * Builds the visual tree for one event entry: a padded vertical stack with a bold date, a
 * three-column row of captioned location, time and pace values, a rounded badge showing the event
 * type name, and a separator. Values come from bindings resolved against the item's binding
 * context, while styles and the badge colour come from resources looked up by key at runtime.
 */
using Xamarin.Forms;

namespace __XamlGeneratedCode__
{
    public partial class __Type06b1f87bc6fa4980a1563c53693a6ecc : ResourceDictionary
    {
        private sealed partial class j
        {
            /// <summary>
            /// Each call builds a new tree, so every item gets its own controls.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // Padding is 10 on the left, top and right, with none at the bottom.
                var root = new StackLayout
                {
                    Padding = new Thickness(10d, 10d, 10d, 0d)
                };

                var dateLabel = new Label();
                dateLabel.SetBinding(Label.TextProperty, "FormattedDate");
                // The style is applied first, but the font size, bold weight and margin set below
                // are local values, which take precedence over the style's setters.
                dateLabel.SetDynamicResource(VisualElement.StyleProperty, "BlackLabelStyle");
                dateLabel.FontSize = 16d;
                dateLabel.FontAttributes = FontAttributes.Bold;
                dateLabel.Margin = new Thickness(0d, 0d, 0d, 10d);
                root.Children.Add(dateLabel);

                var grid = new Grid();
                // Three star-sized columns share the width equally; a 300-unit-wide grid gives
                // each column 100 units.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var locationStack = new StackLayout();
                // The column is set before the child is added; with no row set, all three stacks
                // share row 0.
                Grid.SetColumn(locationStack, 0);
                // Captions are fixed text, while the value label under each caption is bound to a
                // property of the binding context.
                var locationCaption = new Label { Text = "Location" };
                locationCaption.SetDynamicResource(VisualElement.StyleProperty, "GreyLabelStyle");
                locationCaption.FontSize = 10d;
                locationCaption.HorizontalTextAlignment = TextAlignment.Center;
                locationStack.Children.Add(locationCaption);
                var locationValue = new Label();
                // If the binding context changes, this label shows the new item's Location.
                locationValue.SetBinding(Label.TextProperty, "Location");
                locationValue.SetDynamicResource(VisualElement.StyleProperty, "BlackLabelStyle");
                locationValue.FontSize = 16d;
                locationValue.HorizontalTextAlignment = TextAlignment.Center;
                locationStack.Children.Add(locationValue);
                grid.Children.Add(locationStack);

                var timeStack = new StackLayout();
                // Time sits in the middle column, between location and pace.
                Grid.SetColumn(timeStack, 1);
                var timeCaption = new Label { Text = "Time" };
                timeCaption.SetDynamicResource(VisualElement.StyleProperty, "GreyLabelStyle");
                timeCaption.FontSize = 10d;
                timeCaption.HorizontalTextAlignment = TextAlignment.Center;
                timeStack.Children.Add(timeCaption);
                var timeValue = new Label();
                timeValue.SetBinding(Label.TextProperty, "FormattedTime");
                timeValue.SetDynamicResource(VisualElement.StyleProperty, "BlackLabelStyle");
                timeValue.FontSize = 16d;
                timeValue.HorizontalTextAlignment = TextAlignment.Center;
                timeStack.Children.Add(timeValue);
                grid.Children.Add(timeStack);

                var paceStack = new StackLayout();
                // Pace takes the last of the three columns; a new column needs its own
                // ColumnDefinition first.
                Grid.SetColumn(paceStack, 2);
                var paceCaption = new Label { Text = "Pace" };
                paceCaption.SetDynamicResource(VisualElement.StyleProperty, "GreyLabelStyle");
                paceCaption.FontSize = 10d;
                paceCaption.HorizontalTextAlignment = TextAlignment.Center;
                paceStack.Children.Add(paceCaption);
                var paceValue = new Label();
                paceValue.SetBinding(Label.TextProperty, "Pace");
                paceValue.SetDynamicResource(VisualElement.StyleProperty, "BlackLabelStyle");
                paceValue.FontSize = 16d;
                paceValue.HorizontalTextAlignment = TextAlignment.Center;
                paceStack.Children.Add(paceValue);
                grid.Children.Add(paceStack);

                root.Children.Add(grid);

                // Start alignment keeps the badge as wide as its text instead of stretching across
                // the stack.
                var typeBadge = new Frame
                {
                    CornerRadius = 10f,
                    HasShadow = false,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Start,
                    Padding = new Thickness(8d, 2d, 8d, 2d),
                    Margin = new Thickness(0d, 6d, 0d, 0d)
                };
                // The badge background follows the ColourPrimary resource, so replacing that
                // resource recolours existing badges.
                typeBadge.SetDynamicResource(VisualElement.BackgroundColorProperty, "ColourPrimary");
                var typeLabel = new Label();
                typeLabel.SetBinding(Label.TextProperty, "EventTypeName");
                typeLabel.SetDynamicResource(VisualElement.StyleProperty, "GreyLabelStyle");
                typeLabel.FontSize = 12d;
                // White is set locally, so it overrides any text colour that GreyLabelStyle sets.
                typeLabel.TextColor = Color.White;
                typeLabel.HorizontalTextAlignment = TextAlignment.Center;
                typeBadge.Content = typeLabel;
                root.Children.Add(typeBadge);

                var separator = new BoxView();
                // The separator's look comes only from SeparatorStyle.
                separator.SetDynamicResource(VisualElement.StyleProperty, "SeparatorStyle");
                root.Children.Add(separator);

                // The root stack is the item's whole visual content.
                return root;
            }
        }
    }
}
