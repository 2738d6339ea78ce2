/*
 * Builds the results page in code: a refresh view wraps a grid with search box, header, result
 * list, empty notice and date button, each bound by name to the binding context. Resources are
 * assigned before any FindStaticResource call, so page styles resolve.
 */
using System;
using Caliburn.Micro.Maui;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Valsano.Controls;
using Valsano.Converters;

namespace Valsano.Views;

public partial class ResultsView : ContentPage
{
    /// <summary>
    /// Assigned only by InitializeComponent, which also registers it in the page's name scope.
    /// </summary>
    private CollectionView ResultsList;

    /// <summary>
    /// ResultsList must be assigned before returning, as the attribute promises.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.MemberNotNull("ResultsList")]
    private void InitializeComponent()
    {
        var collectionView = new CollectionView();
        INameScope nameScope = NameScope.GetNameScope(this) ?? new NameScope();
        NameScope.SetNameScope(this, nameScope);
        nameScope.RegisterName("ResultsList", collectionView);
        if (collectionView.StyleId == null)
        {
            collectionView.StyleId = "ResultsList";
        }
        ResultsList = collectionView;

        var booleanNotConverter = new BooleanNotConverter();
        var converters = new ResourceDictionary();
        converters.Add("BooleanNotConverter", booleanNotConverter);
        converters.Add("IEnumerableToBooleanConverter", new IEnumerableToBooleanConverter());

        var colours = new ResourceDictionary();
        colours.SetAndCreateSource<Themes.ColoursDictionary>(new Uri("../Themes/Colours.xaml;assembly=Valsano", UriKind.RelativeOrAbsolute));

        var resources = new ResourceDictionary();
        resources.MergedDictionaries.Add(converters);
        resources.MergedDictionaries.Add(colours);
        Resources = resources;

        SetBinding(TitleProperty, new Binding("DisplayName"));
        SetValue(StyleProperty, FindStaticResource("ContentPageStyle"));

        var sortItem = new ToolbarItemEx();
        sortItem.SetValue(ToolbarItemEx.LightSourceProperty, "sort_dark.png");
        sortItem.SetValue(ToolbarItemEx.DarkSourceProperty, "sort_light.png");
        sortItem.Order = ToolbarItemOrder.Primary;
        sortItem.SetBinding(MenuItem.CommandProperty, new Binding("SortCommand"));
        sortItem.SetValue(SemanticProperties.DescriptionProperty, "Sort");
        ToolbarItems.Add(sortItem);

        var searchItem = new ToolbarItemEx();
        searchItem.SetValue(ToolbarItemEx.LightSourceProperty, "search_dark.png");
        searchItem.SetValue(ToolbarItemEx.DarkSourceProperty, "search_light.png");
        searchItem.Order = ToolbarItemOrder.Primary;
        searchItem.SetBinding(MenuItem.CommandProperty, new Binding("SearchCommand"));
        searchItem.SetValue(SemanticProperties.DescriptionProperty, "Search");
        ToolbarItems.Add(searchItem);

        var refreshView = new RefreshView();
        refreshView.SetBinding(RefreshView.IsRefreshingProperty, new Binding("IsLoading"));
        refreshView.SetBinding(RefreshView.CommandProperty, new Binding("RefreshCommand"));
        refreshView.SetValue(StyleProperty, FindStaticResource("RefreshViewStyle"));
        refreshView.Margin = new Thickness(16.0);

        var grid = new Grid();
        grid.SetBinding(IsVisibleProperty, new Binding("IsLoading", converter: booleanNotConverter));
        grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

        var border = new BorderView();
        Grid.SetRow(border, 0);
        border.SetBinding(IsVisibleProperty, new Binding("SearchVisible"));
        border.Margin = new Thickness(0.0, 0.0, 0.0, 10.0);

        var searchField = new SearchField();
        searchField.SetValue(SearchField.PlaceholderProperty, "Search results...");
        searchField.SetBinding(SearchField.TextProperty, new Binding("SearchQuery"));
        searchField.SetBinding(SearchField.CommandProperty, new Binding("SearchCommand"));
        searchField.SetBinding(IsVisibleProperty, new Binding("SearchVisible"));
        border.SetValue(Border.ContentProperty, searchField);
        grid.Children.Add(border);

        var headerGrid = new Grid();
        Grid.SetRow(headerGrid, 1);
        headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.0, GridUnitType.Star) });
        headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2.0, GridUnitType.Star) });

        var overviewLayout = new VerticalStackLayout();
        Grid.SetColumn(overviewLayout, 0);

        var overviewButton = new ImageButton();
        overviewButton.SetValue(StyleProperty, FindStaticResource("GreyCircularImageButton"));
        overviewButton.SetAppTheme<ImageSource>(ImageButton.SourceProperty, "info_dark.png", "info_light.png");
        overviewButton.SetValue(Message.AttachProperty, "[Event Clicked] = [Action NavigateToEventOverview]");
        overviewLayout.Children.Add(overviewButton);

        var overviewLabel = new Label { Text = "Overview" };
        overviewLabel.SetValue(StyleProperty, FindStaticResource("BlackLabelStyle"));
        overviewLabel.HorizontalOptions = LayoutOptions.Center;
        overviewLabel.FontSize = 12.0;
        overviewLayout.Children.Add(overviewLabel);
        headerGrid.Children.Add(overviewLayout);

        var detailsLayout = new VerticalStackLayout();
        Grid.SetColumn(detailsLayout, 1);
        detailsLayout.VerticalOptions = LayoutOptions.Center;

        var dateLabel = new Label();
        Grid.SetRow(dateLabel, 2);
        dateLabel.SetBinding(Label.TextProperty, new Binding("DateText"));
        dateLabel.SetValue(StyleProperty, FindStaticResource("GreyLabelStyle"));
        dateLabel.FontSize = 14.0;
        dateLabel.HorizontalTextAlignment = TextAlignment.Center;
        dateLabel.Margin = new Thickness(0.0, 5.0, 0.0, 0.0);
        detailsLayout.Children.Add(dateLabel);

        var eventNumberLabel = new Label();
        Grid.SetRow(eventNumberLabel, 3);
        eventNumberLabel.SetBinding(Label.TextProperty, new Binding("EventNumber"));
        eventNumberLabel.SetValue(StyleProperty, FindStaticResource("GreyLabelStyle"));
        eventNumberLabel.FontSize = 14.0;
        eventNumberLabel.HorizontalTextAlignment = TextAlignment.Center;
        detailsLayout.Children.Add(eventNumberLabel);

        var summaryLabel = new Label();
        Grid.SetRow(summaryLabel, 4);
        summaryLabel.SetBinding(Label.TextProperty, new Binding("Summary"));
        summaryLabel.SetValue(StyleProperty, FindStaticResource("GreyLabelStyle"));
        summaryLabel.FontSize = 14.0;
        summaryLabel.HorizontalTextAlignment = TextAlignment.Center;
        summaryLabel.Margin = new Thickness(0.0, 0.0, 0.0, 5.0);
        detailsLayout.Children.Add(summaryLabel);
        headerGrid.Children.Add(detailsLayout);
        grid.Children.Add(headerGrid);

        Grid.SetRow(collectionView, 2);
        collectionView.SetBinding(ItemsView.ItemsSourceProperty, new Binding("ValsanoResults.FilteredItems"));
        collectionView.SetBinding(SelectableItemsView.SelectedItemProperty, new Binding("SelectedValsanoResult"));
        collectionView.SelectionMode = SelectionMode.Single;
        collectionView.Margin = new Thickness(0.0, 6.0, 0.0, 0.0);
        collectionView.SetValue(Message.AttachProperty, "[Event SelectionChanged] = [Action ResultSelected]");

        var dataTemplate = new DataTemplate();
        var resultTemplate = new ResultTemplate
        {
            parentValues = new object[] { dataTemplate, collectionView, grid, refreshView, this },
            root = this
        };
        dataTemplate.LoadTemplate = resultTemplate.LoadDataTemplate;
        collectionView.ItemTemplate = dataTemplate;
        grid.Children.Add(collectionView);

        var emptyView = new EmptyView();
        Grid.SetRow(emptyView, 2);
        emptyView.SetBinding(IsVisibleProperty, new Binding("NoData"));
        emptyView.SetValue(EmptyView.HeadlineProperty, "No Results");
        emptyView.SetValue(EmptyView.DetailProperty, "No results were found for the selected date");
        grid.Children.Add(emptyView);

        var floatingActionButton = new FloatingActionButton();
        Grid.SetRow(floatingActionButton, 2);
        floatingActionButton.SetAppTheme<ImageSource>(Button.ImageSourceProperty, "calendar_light.png", "calendar_dark.png");
        floatingActionButton.SetBinding(IsEnabledProperty, new Binding("AnyDates"));
        floatingActionButton.SetValue(StyleProperty, FindStaticResource("FloatingActionButtonStyle"));
        floatingActionButton.SetValue(FloatingActionButton.AttachToProperty, collectionView);
        floatingActionButton.SetValue(Message.AttachProperty, "[Event Clicked] = [Action SelectDate]");
        floatingActionButton.SetValue(SemanticProperties.DescriptionProperty, "Select date");
        grid.Children.Add(floatingActionButton);

        refreshView.Content = grid;
        Content = refreshView;
    }

    /// <summary>
    /// Page resources take precedence over application resources; a key found in neither yields
    /// null, leaving the style unset.
    /// </summary>
    private object FindStaticResource(string key)
    {
        if (Resources.TryGetValue(key, out var value))
        {
            return value;
        }
        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
        {
            return value;
        }
        return null;
    }
}
