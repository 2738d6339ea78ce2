/*
 * Builds the per-item view for a friend's run result: tapping anywhere on the row sends the row's
 * item to the enclosing FriendsViewModel's command. The left column holds a styled vertical line.
 * The right column shows the athlete name with a supporter badge above a two-row, three-column
 * grid of captioned stats. Styles are looked up in this dictionary first, then in the
 * application's resources.
 */
using Valsano.ViewModels;

namespace Valsano.Themes;

public partial class Templates : ResourceDictionary
{
    public DataTemplate CreateFriendResultTemplate()
    {
        // The factory runs once per displayed item, so each row gets its own views and gesture
        // recognizer.
        return new DataTemplate(() =>
        {
            var tap = new TapGestureRecognizer();
            // The row's own binding context is the result item, so the command is found by walking
            // up to the nearest ancestor whose BindingContext is a FriendsViewModel.
            tap.SetBinding(TapGestureRecognizer.CommandProperty,
                new Binding("ResultSelectedCommand",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(FriendsViewModel))));
            // The path "." passes the whole bound result item as the command parameter.
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));

            var root = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(GridLength.Star)
                }
            };
            // Attaching the recognizer to the root grid makes the line, the name and the stats all
            // tappable.
            root.GestureRecognizers.Add(tap);

            var line = new BoxView { Style = FindStyle("VerticalLineStyle") };
            root.Add(line, 0);

            var content = new VerticalStackLayout { Padding = new Thickness(10, 5, 0, 5) };

            var nameLabel = new Label
            {
                Style = FindStyle("BlackLabelStyle"),
                FontSize = 12,
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center
            };
            nameLabel.SetBinding(Label.TextProperty, "AthleteName");

            var supporterImage = new Image
            {
                Source = ImageSource.FromFile("supporter_small.png"),
                HeightRequest = 15
            };
            supporterImage.SetBinding(VisualElement.IsVisibleProperty, "AtheletIsSupporter");

            var header = new HorizontalStackLayout { nameLabel, supporterImage };
            content.Add(header);

            var stats = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto)
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Star)
                }
            };
            // Grid.Add takes the column before the row, so Time, Position and Gender Position fill
            // the top row, and Age Grade, Pace and Total Runs fill the bottom row.
            stats.Add(CreateStat("Time", "FormattedTime"), 0, 0);
            stats.Add(CreateStat("Position", "FormattedPosition"), 1, 0);
            stats.Add(CreateStat("Gender Position", "GenderPosition"), 2, 0);
            stats.Add(CreateStat("Age Grade", "AgeGrade"), 0, 1);
            stats.Add(CreateStat("Pace", "Pace"), 1, 1);
            stats.Add(CreateStat("Total Runs", "TotalRunsToDate"), 2, 1);
            content.Add(stats);

            root.Add(content, 1);
            return root;
        });
    }

    /// <summary>
    /// The caption is fixed text, while the value binds to the path relative to the row's inherited
    /// binding context.
    /// </summary>
    private VerticalStackLayout CreateStat(string title, string path)
    {
        var titleLabel = new Label
        {
            Text = title,
            Style = FindStyle("GreyLabelStyle"),
            FontSize = 10,
            HorizontalTextAlignment = TextAlignment.Center
        };

        var valueLabel = new Label
        {
            Style = FindStyle("BlackLabelStyle"),
            FontSize = 16,
            HorizontalTextAlignment = TextAlignment.Center
        };
        valueLabel.SetBinding(Label.TextProperty, path);

        return new VerticalStackLayout { titleLabel, valueLabel };
    }

    /// <summary>
    /// Returns null when the key is absent or its value is not a Style, which leaves the control
    /// with its default style.
    /// </summary>
    private Style FindStyle(string key)
    {
        if (TryGetValue(key, out var value))
            return value as Style;
        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            return value as Style;
        return null;
    }
}
