/*
 * Builds, in code, the visual tree for one row of a results list and looks up the styles and
 * converter that row uses. LoadDataTemplate lays out a four-column grid holding a position, a thin
 * coloured bar, the name with a time, age-grade and milestone summary, and a column of badges,
 * with a separator underneath. Each piece binds to a property of the row's item. Every style and
 * the converter come through FindResource, which searches the elements in parentValues in order,
 * then the application's resources, and returns null when the key is in neither.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Valsano.Common;
using Valsano.Controls;

namespace Valsano.Views;

public partial class ResultsView : ContentPage
{
    private sealed partial class ResultTemplate
    {
        /// <summary>
        /// Ordered list of ancestors searched for resources. Entries that are not VisualElements
        /// are skipped, and a null array means only application resources are searched, so it
        /// should be set before LoadDataTemplate runs.
        /// </summary>
        internal object[] parentValues;
        internal ResultsView root;

        /// <summary>
        /// Builds one result row; passed as the factory to a DataTemplate, so it runs once per
        /// realised item and every binding resolves against that item's ValsanoResult.
        /// </summary>
        internal object LoadDataTemplate()
        {
            // The top padding of 10 spaces rows apart, and the separator added at the end closes
            // each row.
            var itemLayout = new VerticalStackLayout { Padding = new Thickness(0, 10, 0, 0) };

            var grid = new Grid();
            // The fixed 50 keeps positions aligned across rows, the two Auto columns size to the
            // bar and the badges, and Star gives the details column whatever width remains.
            grid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(50)));
            grid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Auto));
            grid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));
            grid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Auto));

            var positionLabel = new Label();
            Grid.SetColumn(positionLabel, 0);
            positionLabel.SetBinding(Label.TextProperty, nameof(ValsanoResult.FormattedPosition));
            // The "as Style" cast yields null for a missing key or a value of another type, so the
            // label keeps its default look instead of throwing.
            positionLabel.Style = FindResource("GreyLabelStyle") as Style;
            positionLabel.FontSize = 16;
            positionLabel.VerticalOptions = LayoutOptions.Center;
            grid.Children.Add(positionLabel);

            var colourBar = new BoxView { WidthRequest = 2 };
            Grid.SetColumn(colourBar, 1);
            // Only the width is fixed here; the bar's colour comes from the item's
            // BackgroundColour.
            colourBar.SetBinding(VisualElement.BackgroundColorProperty, nameof(ValsanoResult.BackgroundColour));
            grid.Children.Add(colourBar);

            var detailsLayout = new VerticalStackLayout { Margin = new Thickness(0, 0, 10, 0) };
            Grid.SetColumn(detailsLayout, 2);

            var nameLabel = new Label();
            nameLabel.SetBinding(Label.TextProperty, nameof(ValsanoResult.Name));
            nameLabel.Style = FindResource("BlackLabelStyle") as Style;
            nameLabel.FontSize = 16;
            nameLabel.FontAttributes = FontAttributes.Bold;
            detailsLayout.Children.Add(nameLabel);

            var summaryLayout = new HorizontalStackLayout();

            var timeLabel = new Label();
            timeLabel.SetBinding(Label.TextProperty, nameof(ValsanoResult.FormattedTime));
            timeLabel.Style = FindResource("GreyLabelStyle") as Style;
            timeLabel.FontSize = 12;
            timeLabel.VerticalTextAlignment = TextAlignment.Center;
            summaryLayout.Children.Add(timeLabel);

            var ageGradeLayout = new HorizontalStackLayout();
            // The divider sits inside this layout, so when HasAgeGrade is false the "|" disappears
            // together with the grade and no stray separator is left after the time.
            ageGradeLayout.SetBinding(VisualElement.IsVisibleProperty, nameof(ValsanoResult.HasAgeGrade));

            var ageGradeDivider = new Label { Text = "|" };
            ageGradeDivider.Style = FindResource("BlackLabelStyle") as Style;
            ageGradeDivider.VerticalTextAlignment = TextAlignment.Center;
            ageGradeDivider.FontSize = 12;
            ageGradeLayout.Children.Add(ageGradeDivider);

            var ageGradeLabel = new Label();
            ageGradeLabel.SetBinding(Label.TextProperty, nameof(ValsanoResult.FormattedAgeGrade));
            ageGradeLabel.Style = FindResource("GreyLabelStyle") as Style;
            ageGradeLabel.FontSize = 12;
            ageGradeLabel.VerticalTextAlignment = TextAlignment.Center;
            ageGradeLayout.Children.Add(ageGradeLabel);

            summaryLayout.Children.Add(ageGradeLayout);

            var milestonesLayout = new HorizontalStackLayout();
            // Visibility binds to the same collection that feeds the images, passed through the
            // named converter, so the divider shows only when that converter returns true for the
            // item's collection.
            milestonesLayout.SetBinding(VisualElement.IsVisibleProperty,
                new Binding(nameof(ValsanoResult.MilestoneImageUris),
                    converter: FindResource("IEnumerableToBooleanConverter") as IValueConverter));

            var milestonesDivider = new Label { Text = "|" };
            milestonesDivider.Style = FindResource("BlackLabelStyle") as Style;
            milestonesDivider.FontSize = 12;
            milestonesLayout.Children.Add(milestonesDivider);

            var milestoneImages = new HorizontalStackLayout();
            milestoneImages.SetBinding(BindableLayout.ItemsSourceProperty, nameof(ValsanoResult.MilestoneImageUris));
            // The template is built once per row, and each of its URI items is rendered by the
            // MilestoneTemplate factory.
            BindableLayout.SetItemTemplate(milestoneImages, new DataTemplate(new MilestoneTemplate().LoadDataTemplate));
            milestonesLayout.Children.Add(milestoneImages);

            summaryLayout.Children.Add(milestonesLayout);
            detailsLayout.Children.Add(summaryLayout);
            grid.Children.Add(detailsLayout);

            var badgesLayout = new VerticalStackLayout();
            Grid.SetColumn(badgesLayout, 3);

            // The badge text and colour are fixed and only visibility is bound. Hidden badges take
            // no space in the vertical stack, so the visible ones close up at the top of column 3.
            var personalBestLabel = new Label
            {
                Text = "New PB!",
                TextColor = Color.FromArgb("#E21145"),
                FontAttributes = FontAttributes.Bold,
                FontSize = 12
            };
            personalBestLabel.SetBinding(VisualElement.IsVisibleProperty, nameof(ValsanoResult.IsPB));
            badgesLayout.Children.Add(personalBestLabel);

            var firstTimerLabel = new Label
            {
                Text = "First Timer!",
                TextColor = Color.FromArgb("#6EC24D"),
                FontAttributes = FontAttributes.Bold,
                FontSize = 12
            };
            firstTimerLabel.SetBinding(VisualElement.IsVisibleProperty, nameof(ValsanoResult.IsFirstTimer));
            badgesLayout.Children.Add(firstTimerLabel);

            // The chip wraps a label, and the whole chip is shown or hidden by IsAssisted.
            var assistedChip = new Chip();
            assistedChip.Style = FindResource("ChipStyle") as Style;
            assistedChip.SetBinding(VisualElement.IsVisibleProperty, nameof(ValsanoResult.IsAssisted));

            var assistedLabel = new Label { Text = "assisted" };
            assistedLabel.Style = FindResource("WhiteLabelStyle") as Style;
            assistedLabel.FontSize = 12;
            assistedLabel.HorizontalTextAlignment = TextAlignment.Center;
            assistedChip.Content = assistedLabel;
            badgesLayout.Children.Add(assistedChip);

            grid.Children.Add(badgesLayout);
            itemLayout.Children.Add(grid);

            var separator = new BoxView();
            separator.Style = FindResource("SeparatorStyle") as Style;
            itemLayout.Children.Add(separator);

            // A fresh tree is built on every call, so realised rows never share elements.
            return itemLayout;
        }

        private object FindResource(string key)
        {
            // The page's resources, reached through parentValues, come before the application's.
            foreach (var parent in parentValues ?? [])
            {
                // The first match wins, so an earlier parent overrides a later one, or the
                // application, for the same key.
                if (parent is VisualElement element && element.Resources.TryGetValue(key, out var found))
                {
                    return found;
                }
            }
            // When there is no current application, the lookup falls through to null.
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var value))
            {
                return value;
            }
            // Callers cast the result with "as", so a missing resource leaves the element
            // unstyled, or the binding without a converter, rather than failing.
            return null;
        }
    }
}
