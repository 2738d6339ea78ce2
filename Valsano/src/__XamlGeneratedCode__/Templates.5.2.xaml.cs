/*
 * Builds, in code, the view tree for one item of a data template. The tree is a vertical stack
 * holding a bold date, a two-column grid with captioned location and role values, a rounded
 * coloured pill showing the event type name, and a separator. Text comes from bindings on
 * FormattedDate, Location, Role and EventTypeName, resolved against whatever BindingContext the
 * returned layout receives. Styles and the pill colour are read from Application.Current.Resources
 * each time the tree is built, so Application.Current must exist and those keys must hold values
 * of the cast types.
 */
using Xamarin.Forms;

namespace __XamlGeneratedCode__
{
    public partial class __Type06b1f87bc6fa4980a1563c53693a6ecc : global::Xamarin.Forms.ResourceDictionary {
        private sealed partial class k {
            /// <summary>
            /// Each call creates fresh view instances, so every templated item gets its own tree
            /// rather than sharing views.
            /// </summary>
            internal object LoadDataTemplate () {
                // Thickness order is left, top, right, bottom, giving 10 on three sides and none
                // below.
                var rootLayout = new StackLayout
                {
                    Padding = new Thickness (10, 10, 10, 0)
                };

                var dateLabel = new Label
                {
                    Style = (Style) Application.Current.Resources["BlackLabelStyle"],
                    FontSize = 16,
                    FontAttributes = FontAttributes.Bold,
                    Margin = new Thickness (0, 0, 0, 10)
                };
                // The path is relative to the BindingContext inherited from the root layout, so
                // nothing binds until a context is set.
                dateLabel.SetBinding (Label.TextProperty, "FormattedDate");
                rootLayout.Children.Add (dateLabel);

                var detailsGrid = new Grid ();
                // Two columns of weight 1 star split the width equally, so a 300-unit-wide grid
                // gives each column 150.
                detailsGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) });
                detailsGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) });

                var locationLayout = new StackLayout ();
                // No row is set, so the view stays in the default row 0.
                Grid.SetColumn (locationLayout, 0);
                var locationCaption = new Label
                {
                    Text = "Location",
                    Style = (Style) Application.Current.Resources["GreyLabelStyle"],
                    FontSize = 10,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                locationLayout.Children.Add (locationCaption);
                var locationLabel = new Label
                {
                    Style = (Style) Application.Current.Resources["BlackLabelStyle"],
                    FontSize = 16,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                locationLabel.SetBinding (Label.TextProperty, "Location");
                locationLayout.Children.Add (locationLabel);
                detailsGrid.Children.Add (locationLayout);

                var roleLayout = new StackLayout ();
                // Column 1 places the role block beside the location block in the same row.
                Grid.SetColumn (roleLayout, 1);
                var roleCaption = new Label
                {
                    Text = "Role",
                    Style = (Style) Application.Current.Resources["GreyLabelStyle"],
                    FontSize = 10,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                roleLayout.Children.Add (roleCaption);
                var roleLabel = new Label
                {
                    Style = (Style) Application.Current.Resources["BlackLabelStyle"],
                    FontSize = 16,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                roleLabel.SetBinding (Label.TextProperty, "Role");
                roleLayout.Children.Add (roleLabel);
                detailsGrid.Children.Add (roleLayout);

                rootLayout.Children.Add (detailsGrid);

                var eventTypeFrame = new Frame
                {
                    CornerRadius = 10f,
                    BackgroundColor = (Color) Application.Current.Resources["ColourPrimary"],
                    HasShadow = false,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Start,
                    Padding = new Thickness (8, 2, 8, 2),
                    Margin = new Thickness (0, 6, 0, 0)
                };
                var eventTypeLabel = new Label
                {
                    Style = (Style) Application.Current.Resources["GreyLabelStyle"],
                    FontSize = 12,
                    TextColor = Color.White,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                eventTypeLabel.SetBinding (Label.TextProperty, "EventTypeName");
                eventTypeFrame.Content = eventTypeLabel;
                rootLayout.Children.Add (eventTypeFrame);

                var separator = new BoxView
                {
                    Style = (Style) Application.Current.Resources["SeparatorStyle"]
                };
                // Added last, so the separator appears below the pill at the bottom of the item.
                rootLayout.Children.Add (separator);

                return rootLayout;
            }
        }
    }
}
