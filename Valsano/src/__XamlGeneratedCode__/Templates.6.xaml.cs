/*
 * Builds the visual tree for one event row: a two-column grid with a date label on the left and a
 * role label on the right, then a separator box, all styled by keyed resource lookup. FindResource
 * resolves each style by walking parentValues and then falling back to application resources.
 */
#pragma warning disable

namespace __XamlGeneratedCode__ {
    using Microsoft.Maui;
    using Microsoft.Maui.Controls;
    
    
    
    public partial class __Type682CA0D1527B921A : Microsoft.Maui.Controls.ResourceDictionary {
        
        private sealed partial class EventCellTemplate
{
internal object LoadDataTemplate() {
VerticalStackLayout verticalStackLayout = new VerticalStackLayout {
Padding = new Thickness(0, 5, 0, 0)
};

// Two equal star columns split the row width evenly, so each label gets half.
Grid grid = new Grid {
ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Star }, new ColumnDefinition { Width = GridLength.Star } }
};

Label dateLabel = new Label();
Grid.SetColumn(dateLabel, 0);
dateLabel.SetBinding(Label.TextProperty, "FormattedDate");
dateLabel.SetValue(VisualElement.StyleProperty, FindResource("BlackLabelStyle"));
dateLabel.FontSize = 14;
dateLabel.HorizontalOptions = LayoutOptions.Start;
grid.Children.Add(dateLabel);

Label roleLabel = new Label();
Grid.SetColumn(roleLabel, 1);
roleLabel.SetBinding(Label.TextProperty, "Role");
roleLabel.SetValue(VisualElement.StyleProperty, FindResource("BlackLabelStyle"));
roleLabel.FontSize = 14;
roleLabel.HorizontalOptions = LayoutOptions.End;
grid.Children.Add(roleLabel);

verticalStackLayout.Children.Add(grid);

BoxView boxView = new BoxView();
boxView.SetValue(VisualElement.StyleProperty, FindResource("SeparatorStyle"));
verticalStackLayout.Children.Add(boxView);

return verticalStackLayout;
}

private object FindResource(string key) {
// The first match wins, so a dictionary entry or an element's own Resources take precedence over
// application resources.
foreach (object parent in parentValues) {
if (parent is ResourceDictionary dictionary && dictionary.TryGetValue(key, out object dictionaryValue))
return dictionaryValue;
if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out object elementValue))
return elementValue;
}
if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out object applicationValue))
return applicationValue;
// An unknown key throws instead of returning null, so a misspelled style name surfaces when the
// template is built.
throw new Microsoft.Maui.Controls.Xaml.XamlParseException($"StaticResource not found for key {key}");
}
}
    }
}
