/*
 * Builds the map page's visual tree in code: resources first, then toolbar items, the map and
 * overlay cards stacked in one grid, each bound by property name to the binding context. Styles
 * and colours resolve through GetStaticResource, so the merged dictionaries must exist before any
 * lookup.
 */
using Caliburn.Micro.Maui;
using CommunityToolkit.Maui.Behaviors;
using Microsoft.Maui.Controls.Maps;
using Valsano.Controls;
using Valsano.Converters;
using Valsano.ViewModels;

namespace Valsano.Views
{
    public partial class MapView : ContentPage
    {
        public MapView(MapViewModel viewModel)
        {
            InitializeComponent();                       
        }

        private void InitializeComponent()
        {
            var booleanNotConverter = new BooleanNotConverter();
            var converters = new ResourceDictionary
            {
                { "BooleanNotConverter", booleanNotConverter },
                { "CancellationTypeToColourConverter", new CancellationTypeToColourConverter() }
            };
            var colours = new ResourceDictionary();
            colours.SetAndCreateSource<Themes.ColoursDictionary>(new Uri("../Themes/Colours.xaml;assembly=Valsano", UriKind.RelativeOrAbsolute));
            Resources = new ResourceDictionary();
            Resources.MergedDictionaries.Add(converters);
            Resources.MergedDictionaries.Add(colours);

            this.SetBinding(TitleProperty, "DisplayName");
            Style = (Style)GetStaticResource("ContentPageStyle");

            var searchItem = new ToolbarItemEx { Order = ToolbarItemOrder.Primary };
            searchItem.SetValue(ToolbarItemEx.LightSourceProperty, "format_list_bulleted_dark.png");
            searchItem.SetValue(ToolbarItemEx.DarkSourceProperty, "format_list_bulleted_light.png");
            searchItem.SetBinding(MenuItem.CommandProperty, "SearchCommand");
            SemanticProperties.SetDescription(searchItem, "Accessible search");
            ToolbarItems.Add(searchItem);

            var filterItem = new ToolbarItemEx { Order = ToolbarItemOrder.Primary };
            filterItem.SetValue(ToolbarItemEx.LightSourceProperty, "filter_list_dark.png");
            filterItem.SetValue(ToolbarItemEx.DarkSourceProperty, "filter_list_light.png");
            filterItem.SetBinding(MenuItem.CommandProperty, "OptionsCommand");
            SemanticProperties.SetDescription(filterItem, "Filter");
            ToolbarItems.Add(filterItem);

            var rootGrid = new Grid();

            var map = new MapEx();
            map.SetBinding(MapEx.CustomPinsProperty, "Locations");
            map.SetBinding(MapEx.CustomPolygonsProperty, "Voronoi");
            map.SetBinding(MapEx.LocationProperty, "Location");
            map.SetBinding(MapEx.CurrentViewProperty, "VisibleRegion", BindingMode.TwoWay);
            map.SetBinding(MapEx.IsShowingUserProperty, "LocationEnabled");
            map.SetBinding(MapEx.TappedCommandProperty, "TappedCommand");
            map.SetBinding(MapEx.ThemeProperty, "MapTheme");
            rootGrid.Children.Add(map);

            // Event type toggles
            var eventTypeGrid = new Grid
            {
                RowDefinitions = { new RowDefinition(GridLength.Star), new RowDefinition(GridLength.Star) }
            };

            var valsanoLogo = new Image { WidthRequest = 26, HeightRequest = 26 };
            Grid.SetRow(valsanoLogo, 0);
            valsanoLogo.SetBinding(VisualElement.OpacityProperty, "ValsanoOpacity");
            valsanoLogo.SetAppTheme<FileImageSource>(Image.SourceProperty, "valsano_tree_logo_dark.png", "valsano_tree_logo_light.png");
            var valsanoTap = new TapGestureRecognizer();
            valsanoTap.SetBinding(TapGestureRecognizer.CommandProperty, "ShowValsanosCommand");
            valsanoLogo.GestureRecognizers.Add(valsanoTap);
            eventTypeGrid.Children.Add(valsanoLogo);

            var juniorLogo = new Image { WidthRequest = 26, HeightRequest = 26, Source = "valsano_junior_tree_logo.png" };
            Grid.SetRow(juniorLogo, 1);
            juniorLogo.SetBinding(VisualElement.OpacityProperty, "JuniorValsanoOpacity");
            var juniorTap = new TapGestureRecognizer();
            juniorTap.SetBinding(TapGestureRecognizer.CommandProperty, "ShowJuniorValsanosCommand");
            juniorLogo.GestureRecognizers.Add(juniorTap);
            eventTypeGrid.Children.Add(juniorLogo);

            var eventTypeCard = new Frame
            {
                Style = (Style)GetStaticResource("CardStyle"),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(10, 75, 0, 0),
                Content = eventTypeGrid
            };
            rootGrid.Children.Add(eventTypeCard);

            // Map layers
            var layerButton = new ImageButton { BackgroundColor = Colors.Transparent, WidthRequest = 26, HeightRequest = 26 };
            layerButton.SetAppTheme<FileImageSource>(ImageButton.SourceProperty, "layers_dark.png", "layers_light.png");
            layerButton.SetValue(Message.AttachProperty, "[Event Clicked] = [Action ChooseLayer]");
            var layerCard = new Frame
            {
                Style = (Style)GetStaticResource("CardStyle"),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(10, 175, 0, 0),
                Content = layerButton
            };
            rootGrid.Children.Add(layerCard);

            // Open search
            var searchButton = new ImageButton { BackgroundColor = Colors.Transparent, WidthRequest = 26, HeightRequest = 26 };
            searchButton.SetAppTheme<FileImageSource>(ImageButton.SourceProperty, "search_dark.png", "search_light.png");
            searchButton.SetValue(Message.AttachProperty, "[Event Clicked] = [Action OpenSearch]");
            var searchButtonCard = new Frame
            {
                Style = (Style)GetStaticResource("CardStyle"),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
                Content = searchButton
            };
            searchButtonCard.SetBinding(VisualElement.IsVisibleProperty, "SearchOpen", converter: booleanNotConverter);
            rootGrid.Children.Add(searchButtonCard);

            // Active filters
            var filterIcon = new Image();
            filterIcon.SetAppTheme<FileImageSource>(Image.SourceProperty, "filter_list_dark.png", "filter_list_light.png");
            var filterLabel = new Label
            {
                Style = (Style)GetStaticResource("BlackLabelStyle"),
                VerticalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, 0, 5, 0)
            };
            filterLabel.SetBinding(Label.TextProperty, "FilterText");
            var filterCard = new Frame
            {
                Style = (Style)GetStaticResource("CardStyle"),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
                Content = new HorizontalStackLayout { filterIcon, filterLabel }
            };
            filterCard.SetBinding(VisualElement.IsVisibleProperty, "HasFilters");
            rootGrid.Children.Add(filterCard);

            // Search panel
            var searchField = new SearchField { Placeholder = "Search...", Padding = new Thickness(5) };
            searchField.SetBinding(SearchField.TextProperty, "SearchQuery");
            searchField.SetBinding(SearchField.CommandProperty, "CloseSearchCommand");
            searchField.SetBinding(VisualElement.IsVisibleProperty, "SearchOpen");

            var searchResults = new CollectionView
            {
                HeightRequest = 185,
                SelectionMode = SelectionMode.Single,
                ItemTemplate = new DataTemplate(new SearchResultTemplate { root = this }.LoadDataTemplate)
            };
            searchResults.SetBinding(ItemsView.ItemsSourceProperty, "SearchResults.FilteredItems");
            searchResults.SetBinding(VisualElement.IsVisibleProperty, "AnySearchResults");
            searchResults.SetBinding(SelectableItemsView.SelectedItemProperty, "SelectedSearchResult");
            searchResults.SetAppTheme(VisualElement.BackgroundColorProperty, GetStaticResource("White"), GetStaticResource("Black"));
            searchResults.SetValue(Message.AttachProperty, "[Event SelectionChanged] = [Action SearchResultSelected]");

            var searchCard = new Frame
            {
                Style = (Style)GetStaticResource("CardStyle"),
                VerticalOptions = LayoutOptions.Start,
                BackgroundColor = Color.FromArgb("#E0E0E0"),
                Padding = new Thickness(0),
                Content = new VerticalStackLayout
                {
                    VerticalOptions = LayoutOptions.Center,
                    Spacing = 0,
                    Children = { searchField, searchResults }
                }
            };
            searchCard.SetBinding(VisualElement.IsVisibleProperty, "SearchOpen");
            rootGrid.Children.Add(searchCard);

            // Nearest event not done yet
            var nendyTitle = new Label
            {
                Text = "NENDY",
                FontAttributes = FontAttributes.Bold,
                Style = (Style)GetStaticResource("BlackLabelStyle"),
                FontSize = 14,
                VerticalOptions = LayoutOptions.Start
            };
            Grid.SetRow(nendyTitle, 0);

            var openIcon = new Image { WidthRequest = 18, HeightRequest = 18, Margin = new Thickness(5, 0, 0, 0) };
            Grid.SetColumn(openIcon, 1);
            openIcon.SetAppTheme<FileImageSource>(Image.SourceProperty, "open_in_new_dark.png", "open_in_new_light.png");

            var nendyHeader = new Grid
            {
                ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto) },
                Children = { nendyTitle, openIcon }
            };

            var nendyName = new Label { Style = (Style)GetStaticResource("BlackLabelStyle"), FontSize = 12 };
            nendyName.SetBinding(Label.TextProperty, "NENDYName");

            var nendyDistance = new Label { Style = (Style)GetStaticResource("BlackLabelStyle"), FontSize = 12 };
            nendyDistance.SetBinding(Label.TextProperty, "NENDYDistance");

            var nendyDetails = new VerticalStackLayout { nendyHeader, nendyName, nendyDistance };
            nendyDetails.SetBinding(VisualElement.IsVisibleProperty, "HasNENDY");

            var infoIcon = new Image { Margin = new Thickness(0, 0, 5, 0) };
            infoIcon.SetAppTheme<FileImageSource>(Image.SourceProperty, "info_dark.png", "info_light.png");

            var unavailableLabel = new Label
            {
                Text = "NENDY Unavailable",
                Style = (Style)GetStaticResource("BlackLabelStyle"),
                FontAttributes = FontAttributes.Bold,
                FontSize = 14
            };
            var moreInfoLabel = new Label
            {
                Text = "tap for more info",
                Style = (Style)GetStaticResource("PrimaryLabelStyle"),
                FontSize = 10
            };

            var nendyUnavailable = new HorizontalStackLayout
            {
                infoIcon,
                new VerticalStackLayout { unavailableLabel, moreInfoLabel }
            };
            nendyUnavailable.SetBinding(VisualElement.IsVisibleProperty, "HasNENDY", converter: booleanNotConverter);

            var nendyCard = new Frame
            {
                Style = (Style)GetStaticResource("CardStyle"),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.End,
                Content = new Grid
                {
                    RowSpacing = 0,
                    Children = { nendyDetails, nendyUnavailable }
                }
            };
            var nendyTap = new TapGestureRecognizer();
            nendyTap.SetBinding(TapGestureRecognizer.CommandProperty, "NENDYSelectedCommand");
            nendyCard.GestureRecognizers.Add(nendyTap);
            rootGrid.Children.Add(nendyCard);

            Content = rootGrid;
        }

        /// <summary>
        /// Checks the page's merged dictionaries, then the application's; when neither has the key
        /// it returns null, and casting that gives a null Style.
        /// </summary>
        private object GetStaticResource(string key)
        {
            if (Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }

        private sealed class SearchResultTemplate
        {
            /// <summary>
            /// Must be set before LoadDataTemplate runs, because each row resolves its label style
            /// through this page.
            /// </summary>
            internal MapView root;

            /// <summary>
            /// Builds one search result row: the event's short name, which the search matches.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var nameLabel = new Label
                {
                    Style = (Style)root.GetStaticResource("BlackLabelStyle"),
                    FontSize = 14,
                    Padding = new Thickness(10)
                };
                nameLabel.SetBinding(Label.TextProperty, "ShortName");
                return nameLabel;
            }
        }
    }
}
