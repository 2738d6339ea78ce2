/*
 * Builds the comparison screen in code as a pull-to-refresh wrapper around a vertical stack:
 * loading spinner, profile panel, single-selection comparisons list and a "No data" label. Every
 * binding names only a property, with no source, so each resolves against whatever BindingContext
 * the view receives; nameof merely supplies the names. Both the refresh wrapper and the spinner
 * follow IsLoading.
 */
using System;
using Valsano.Models;
using Caliburn.Micro;
using LiveChartsCore;
using LiveChartsCore.SkiaSharpView;
using Valsano.Common;
using Valsano.ViewModels;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace Valsano.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class CompareRecentView : ContentView
{
    public CompareRecentView()
    {
        var refreshView = new RefreshView();
        // A pull runs the bound RefreshCommand; IsLoading must later turn false, or the refresh
        // indicator stays shown.
        refreshView.SetBinding(RefreshView.IsRefreshingProperty, nameof(CompareRecentViewModel.IsLoading));
        refreshView.SetBinding(RefreshView.CommandProperty, nameof(CompareRecentViewModel.RefreshCommand));

        var loadingIndicator = new ActivityIndicator();
        loadingIndicator.SetBinding(ActivityIndicator.IsRunningProperty, nameof(CompareRecentViewModel.IsLoading));

        var profilePanel = new VerticalStackLayout();
        // The whole panel, with its three labels, is hidden while ProfileDataAvailable is false.
        profilePanel.SetBinding(VisualElement.IsVisibleProperty, nameof(CompareRecentViewModel.ProfileDataAvailable));

        var yourNameLabel = new Label();
        yourNameLabel.SetBinding(Label.TextProperty, nameof(CompareRecentViewModel.YourName));

        var theirNameLabel = new Label();
        theirNameLabel.SetBinding(Label.TextProperty, nameof(CompareRecentViewModel.TheirName));

        var eventsTogetherLabel = new Label();
        eventsTogetherLabel.SetBinding(Label.TextProperty, nameof(CompareRecentViewModel.EventsTogether));

        profilePanel.Children.Add(yourNameLabel);
        profilePanel.Children.Add(theirNameLabel);
        profilePanel.Children.Add(eventsTogetherLabel);

        var comparisonsList = new CollectionView
        {
            SelectionMode = SelectionMode.Single
        };
        comparisonsList.SetBinding(ItemsView.ItemsSourceProperty, nameof(CompareRecentViewModel.Comparisons));
        // Tapping an item writes it back to SelectedComparison, since this property binds two ways
        // by default.
        comparisonsList.SetBinding(SelectableItemsView.SelectedItemProperty, nameof(CompareRecentViewModel.SelectedComparison));

        var noDataLabel = new Label
        {
            Text = "No data"
        };
        // Visibility depends only on NoData, not on how many items the list holds.
        noDataLabel.SetBinding(VisualElement.IsVisibleProperty, nameof(CompareRecentViewModel.NoData));

        // The order in which children are added sets their top-to-bottom order.
        var layout = new VerticalStackLayout();
        layout.Children.Add(loadingIndicator);
        layout.Children.Add(profilePanel);
        layout.Children.Add(comparisonsList);
        layout.Children.Add(noDataLabel);

        refreshView.Content = layout;
        Content = refreshView;
    }
}
