/*
 * Builds the event survey page in code, with no XAML. The page's title, enabled state, loading
 * indicator and six question groups all bind to the view model. Each group holds one set of
 * mutually exclusive radio buttons and writes its selection back to the view model. Submit is
 * routed through a Caliburn.Micro message to the view model's Submit action. Small helpers make
 * the groups, labels and buttons, and each styles itself through FindResource.
 */
using System;
using System.Collections.Generic;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Valsano.Common;
using Valsano.Converters;
using Valsano.ViewModels;

namespace Valsano.Views
{
    public partial class EventSurveyView : ContentPage
    {
        /// <summary>
        /// Builds the page in code: merged converter and colour resources must be set before any
        /// FindResource call, and every question group binds its selected radio value to the view
        /// model property of the same name.
        /// </summary>
        private void InitializeComponent()
        {
            var converters = new ResourceDictionary();
            var booleanNotConverter = new BooleanNotConverter();
            converters.Add("BooleanNotConverter", booleanNotConverter);

            var colours = new ResourceDictionary();
            colours.SetAndCreateSource<Themes.ColoursDictionary>(
                new Uri("../Themes/Colours.xaml;assembly=Valsano", UriKind.RelativeOrAbsolute));

            var resources = new ResourceDictionary();
            resources.MergedDictionaries.Add(converters);
            resources.MergedDictionaries.Add(colours);
            Resources = resources;

            SetBinding(Page.TitleProperty, new Binding(nameof(EventSurveyViewModel.DisplayName)));
            Style = (Style)FindResource("ContentPageStyle");

            var content = new VerticalStackLayout();
            content.SetBinding(VisualElement.IsEnabledProperty,
                new Binding(nameof(EventSurveyViewModel.IsLoading), converter: booleanNotConverter));

            var hint = new Label
            {
                Text = "Please choose 'Unsure' if you are not certain",
                Style = (Style)FindResource("BlackLabelStyle"),
                FontSize = 14,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, 0, 0, 10)
            };
            content.Children.Add(hint);

            var dogs = CreateQuestionGroup("Dogs", nameof(EventSurveyViewModel.Dogs), new Thickness(0));
            dogs.Children.Add(CreateQuestionLabel("Were dogs allowed at this event?"));
            dogs.Children.Add(CreateRadioButton("Yes", EventSurveyDogs.Yes));
            dogs.Children.Add(CreateRadioButton("No", EventSurveyDogs.No));
            dogs.Children.Add(CreateRadioButton("Unsure", EventSurveyDogs.Unsure));
            content.Children.Add(dogs);

            var buggies = CreateQuestionGroup("Buggies", nameof(EventSurveyViewModel.Buggies), new Thickness(0, 10, 0, 0));
            buggies.Children.Add(CreateQuestionLabel("Was this event suitable for buggies?"));
            buggies.Children.Add(CreateRadioButton("Yes", EventSurveyBuggies.Yes));
            buggies.Children.Add(CreateRadioButton("No", EventSurveyBuggies.No));
            buggies.Children.Add(CreateRadioButton("Unsure", EventSurveyBuggies.Unsure));
            content.Children.Add(buggies);

            var toilets = CreateQuestionGroup("Toilets", nameof(EventSurveyViewModel.Toilets), new Thickness(0, 10, 0, 0));
            toilets.Children.Add(CreateQuestionLabel("Were there toilets available near the start?"));
            toilets.Children.Add(CreateRadioButton("Yes", EventSurveyToilets.Yes));
            toilets.Children.Add(CreateRadioButton("No", EventSurveyToilets.No));
            toilets.Children.Add(CreateRadioButton("Unsure", EventSurveyToilets.Unsure));
            content.Children.Add(toilets);

            var terrain = CreateQuestionGroup("Terrain", nameof(EventSurveyViewModel.Terrain), new Thickness(0, 10, 0, 0));
            terrain.Children.Add(CreateQuestionLabel("What was the course surface like?"));
            terrain.Children.Add(CreateRadioButton("Surfaced paths / roads", EventSurveyTerrain.Surfaced));
            terrain.Children.Add(CreateRadioButton("Trails", EventSurveyTerrain.Trails));
            terrain.Children.Add(CreateRadioButton("Grass", EventSurveyTerrain.Grass));
            terrain.Children.Add(CreateRadioButton("Mixed", EventSurveyTerrain.Mixed));
            terrain.Children.Add(CreateRadioButton("Unsure", EventSurveyTerrain.Unsure));
            content.Children.Add(terrain);

            var elevation = CreateQuestionGroup("Elevation", nameof(EventSurveyViewModel.Elevation), new Thickness(0, 10, 0, 0));
            elevation.Children.Add(new Label
            {
                Text = "What was the total elavation gain in metres?",
                Style = (Style)FindResource("BlackLabelStyle"),
                FontSize = 16
            });
            elevation.Children.Add(new Label
            {
                Text = "* Apps like Strava may tell you this, if you measure in feet divide by 3.281",
                Style = (Style)FindResource("BlackLabelStyle"),
                Margin = new Thickness(0, 0, 0, 5),
                FontSize = 10
            });
            elevation.Children.Add(CreateRadioButton("Less than 20", EventSurveyElevation.LessThan20));
            elevation.Children.Add(CreateRadioButton("Between 20 and 50", EventSurveyElevation.Between20And50));
            elevation.Children.Add(CreateRadioButton("Between 51 and 100", EventSurveyElevation.Between51And100));
            elevation.Children.Add(CreateRadioButton("Greater than 100", EventSurveyElevation.GreaterThan100));
            elevation.Children.Add(CreateRadioButton("Unsure", EventSurveyElevation.Unsure));
            content.Children.Add(elevation);

            var laps = CreateQuestionGroup("Laps", nameof(EventSurveyViewModel.Laps), new Thickness(0, 10, 0, 0));
            laps.Children.Add(CreateQuestionLabel("How many laps were there?"));
            laps.Children.Add(CreateRadioButton("Out and back", EventSurveyLaps.OutAndBack));
            laps.Children.Add(CreateRadioButton("1", EventSurveyLaps.One));
            laps.Children.Add(CreateRadioButton("2", EventSurveyLaps.Two));
            laps.Children.Add(CreateRadioButton("3", EventSurveyLaps.Three));
            laps.Children.Add(CreateRadioButton("4", EventSurveyLaps.Four));
            laps.Children.Add(CreateRadioButton("5", EventSurveyLaps.Five));
            laps.Children.Add(CreateRadioButton("5+", EventSurveyLaps.FivePlus));
            laps.Children.Add(CreateRadioButton("Unsure", EventSurveyLaps.Unsure));
            content.Children.Add(laps);

            var activityIndicator = new ActivityIndicator();
            activityIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding(nameof(EventSurveyViewModel.IsLoading)));
            activityIndicator.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(EventSurveyViewModel.IsLoading)));
            activityIndicator.Style = (Style)FindResource("ActivityIndicatorStyle");
            activityIndicator.Margin = new Thickness(0, 10, 0, 0);
            content.Children.Add(activityIndicator);

            var submitButton = new Button
            {
                Text = "Submit",
                Style = (Style)FindResource("ContainedLargeButtonStyle")
            };
            submitButton.SetBinding(VisualElement.IsEnabledProperty,
                new Binding(nameof(EventSurveyViewModel.IsLoading), converter: booleanNotConverter));
            submitButton.Margin = new Thickness(0, 10, 0, 10);
            submitButton.VerticalOptions = LayoutOptions.EndAndExpand;
            submitButton.SetValue(Caliburn.Micro.Maui.Message.AttachProperty, "[Event Clicked] = [Action Submit]");
            content.Children.Add(submitButton);

            var scrollView = new ScrollView
            {
                Orientation = ScrollOrientation.Vertical,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                Margin = new Thickness(16),
                Content = content
            };

            Content = scrollView;
        }

        private VerticalStackLayout CreateQuestionGroup(string groupName, string selectedValuePath, Thickness margin)
        {
            var group = new VerticalStackLayout { Margin = margin };
            // Each caller passes a distinct name, so choosing an answer in one question never
            // clears another.
            RadioButtonGroup.SetGroupName(group, groupName);
            // Two-way selection relies on each RadioButton Value being the view model's enum
            // value, so labels can change freely but values must match.
            group.SetBinding(RadioButtonGroup.SelectedValueProperty, new Binding(selectedValuePath));
            return group;
        }

        private Label CreateQuestionLabel(string text)
        {
            return new Label
            {
                Text = text,
                Style = (Style)FindResource("BlackLabelStyle"),
                Margin = new Thickness(0, 0, 0, 5),
                FontSize = 16
            };
        }

        private RadioButton CreateRadioButton(string content, object value)
        {
            // Value is typed object, so any of the survey enums fits.
            return new RadioButton
            {
                Content = content,
                Value = value,
                Style = (Style)FindResource("RadioButtonStyle")
            };
        }

        /// <summary>
        /// Page resources are checked before application resources, so a page key shadows an
        /// app-wide one; a missing key throws instead of returning null.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            // Reached only when the page's own merged dictionaries lack the key.
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;

            throw new KeyNotFoundException($"Resource '{key}' not found.");
        }
    }
}
