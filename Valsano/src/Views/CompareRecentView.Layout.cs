/*
 * Builds the view's controls in code: merged converter and colour resources, then a refreshable
 * grid whose header, comparison list and empty-state panel bind to view-model properties, with
 * styles looked up by FindStaticResource.
 */
using System;
using System.Collections.Generic;
using Caliburn.Micro.Maui;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Valsano.Controls;
using Valsano.Converters;
using View = Microsoft.Maui.Controls.View;

namespace Valsano.Views
{
    /// <summary>
    /// For displaying CompareRecent
    /// </summary>
    public partial class CompareRecentView : ContentView
    {
        /// <summary>
        /// For initializing the component
        /// </summary>
        private void InitializeComponent()
        {
            var converters = new ResourceDictionary
            {
                { "BooleanNotConverter", new BooleanNotConverter() }
            };
            var colours = new ResourceDictionary();
            colours.SetAndCreateSource<Themes.ColoursDictionary>(new Uri("../Themes/Colours.xaml;assembly=Valsano", UriKind.RelativeOrAbsolute));
            Resources = new ResourceDictionary();
            Resources.MergedDictionaries.Add(converters);
            Resources.MergedDictionaries.Add(colours);

            SetValue(VisualElement.StyleProperty, FindStaticResource("ContentPageStyle"));

            var refreshView = new RefreshView();
            refreshView.SetBinding(RefreshView.IsRefreshingProperty, "IsLoading");
            refreshView.SetBinding(RefreshView.CommandProperty, "RefreshCommand");
            refreshView.SetValue(VisualElement.StyleProperty, FindStaticResource("RefreshViewStyle"));
            refreshView.SetValue(View.MarginProperty, new Thickness(16.0));

            var grid = new Grid();
            grid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLoading", converter: (IValueConverter)FindStaticResource("BooleanNotConverter")));
            grid.RowDefinitions.Add(new RowDefinition
            {
                Height = GridLength.Auto
            });
            grid.RowDefinitions.Add(new RowDefinition
            {
                Height = GridLength.Star
            });

            var profileInformationGrid = new Grid();
            profileInformationGrid.SetValue(Grid.RowProperty, 0);
            profileInformationGrid.SetBinding(VisualElement.IsVisibleProperty, "ProfileDataAvailable");
            profileInformationGrid.RowDefinitions.Add(new RowDefinition
            {
                Height = GridLength.Auto
            });
            profileInformationGrid.RowDefinitions.Add(new RowDefinition
            {
                Height = GridLength.Auto
            });
            profileInformationGrid.RowDefinitions.Add(new RowDefinition
            {
                Height = GridLength.Auto
            });
            profileInformationGrid.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = GridLength.Star
            });
            profileInformationGrid.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = GridLength.Star
            });

            var yourNameLabel = new Label();
            yourNameLabel.SetValue(Grid.RowProperty, 0);
            yourNameLabel.SetValue(Grid.ColumnProperty, 0);
            yourNameLabel.SetBinding(Label.TextProperty, "YourName");
            yourNameLabel.SetValue(VisualElement.StyleProperty, FindStaticResource("GreyLabelStyle"));
            yourNameLabel.SetValue(Label.FontSizeProperty, 26.0);
            yourNameLabel.SetValue(Label.HorizontalTextAlignmentProperty, TextAlignment.Center);
            yourNameLabel.SetValue(View.MarginProperty, new Thickness(0.0, 0.0, 5.0, 5.0));
            profileInformationGrid.Children.Add(yourNameLabel);

            var theirNameLabel = new Label();
            theirNameLabel.SetValue(Grid.RowProperty, 0);
            theirNameLabel.SetValue(Grid.ColumnProperty, 1);
            theirNameLabel.SetBinding(Label.TextProperty, "TheirName");
            theirNameLabel.SetValue(VisualElement.StyleProperty, FindStaticResource("GreyLabelStyle"));
            theirNameLabel.SetValue(Label.FontSizeProperty, 26.0);
            theirNameLabel.SetValue(Label.HorizontalTextAlignmentProperty, TextAlignment.Center);
            theirNameLabel.SetValue(View.MarginProperty, new Thickness(5.0, 0.0, 0.0, 5.0));
            profileInformationGrid.Children.Add(theirNameLabel);

            var eventDetailsLabel = new Label();
            eventDetailsLabel.SetValue(Grid.RowProperty, 1);
            eventDetailsLabel.SetValue(Grid.ColumnSpanProperty, 2);
            eventDetailsLabel.SetBinding(Label.TextProperty, "EventsTogether");
            eventDetailsLabel.SetValue(VisualElement.StyleProperty, FindStaticResource("GreyLabelStyle"));
            eventDetailsLabel.SetValue(Label.FontSizeProperty, 18.0);
            eventDetailsLabel.SetValue(Label.HorizontalTextAlignmentProperty, TextAlignment.Center);
            eventDetailsLabel.SetValue(View.MarginProperty, new Thickness(5.0, 0.0, 0.0, 10.0));
            profileInformationGrid.Children.Add(eventDetailsLabel);

            var viewEventMaps = new Button();
            viewEventMaps.SetValue(Grid.RowProperty, 2);
            viewEventMaps.SetValue(Grid.ColumnSpanProperty, 2);
            viewEventMaps.SetValue(Button.TextProperty, "View joint event maps");
            viewEventMaps.SetValue(View.MarginProperty, new Thickness(0.0));
            viewEventMaps.SetValue(VisualElement.StyleProperty, FindStaticResource("OutlinedLargeButtonStyle"));
            viewEventMaps.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Center);
            viewEventMaps.SetValue(Message.AttachProperty, "[Event Clicked] = [Action ShowMap]");
            profileInformationGrid.Children.Add(viewEventMaps);
            grid.Children.Add(profileInformationGrid);

            var comparisonView = new CollectionView();
            comparisonView.SetValue(Grid.RowProperty, 1);
            comparisonView.SetBinding(ItemsView.ItemsSourceProperty, "Comparisons");
            comparisonView.SetBinding(SelectableItemsView.SelectedItemProperty, "SelectedComparison");
            comparisonView.SetValue(SelectableItemsView.SelectionModeProperty, SelectionMode.Single);
            comparisonView.SetValue(View.MarginProperty, new Thickness(0.0, 10.0, 0.0, 0.0));
            comparisonView.SetValue(Message.AttachProperty, "[Event SelectionChanged] = [Action ComparisonSelected]");
            comparisonView.SetValue(ItemsView.ItemTemplateProperty, ComparisonDataTemplate);
            grid.Children.Add(comparisonView);

            var noProfilesGrid = new EmptyView();
            noProfilesGrid.SetValue(Grid.RowProperty, 1);
            noProfilesGrid.SetBinding(VisualElement.IsVisibleProperty, "NoData");
            noProfilesGrid.SetValue(EmptyView.HeadlineProperty, "No Data");
            noProfilesGrid.SetValue(EmptyView.DetailProperty, "We couldn't find any events that you both attended");
            grid.Children.Add(noProfilesGrid);

            refreshView.SetValue(ContentView.ContentProperty, grid);
            SetValue(ContentView.ContentProperty, refreshView);
        }

        private object FindStaticResource(string key)
        {
            if (Resources.TryGetValue(key, out var value))
                return value;
            // Falls back to application-wide resources when the view's own resources lack the key,
            // and only when an application instance exists.
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }
    }
}
