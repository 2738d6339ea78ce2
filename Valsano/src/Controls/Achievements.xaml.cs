/*
 * Shows a list of achievements as name and value rows, rebuilding them whenever the Items bindable
 * property changes. OnItemsChanged clears the XAML-declared Container. It then either calls
 * Configure to add one row plus a separator per item and shows the view, or hides the view when
 * the new list is null or empty. Rows are never updated in place; each new value replaces all of
 * them.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Maui.Controls;
using Valsano.Common;

namespace Valsano.Controls
{
    public partial class Achievements : ContentView
    {
        public static readonly BindableProperty ItemsProperty = BindableProperty.Create(nameof(Items), typeof(List<Achievement>), typeof(Achievements), null, BindingMode.OneWay, propertyChanged: OnItemsChanged);

        public Achievements()
        {
            InitializeComponent();
        }

        public List<Achievement> Items
        {
            get => (List<Achievement>)GetValue(ItemsProperty);
            set => SetValue(ItemsProperty, value);
        }

        static void OnItemsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var achievements = bindable as Achievements;
            var container = achievements.Container;

            // Old rows are removed first, so both branches start from an empty container.
            container.Children.Clear();

            if (newValue is List<Achievement> achievementsList && achievementsList != null && achievementsList.Any())
            {
                achievements.Configure(container, achievementsList);
                achievements.IsVisible = true;
            }
            else
            {
                achievements.IsVisible = false;
            }
        }

        void Configure(VerticalStackLayout container, List<Achievement> items)
        {
            foreach (var item in items)
            {
                //Add wrapper grid so we can have title left and value right
                var grid = new Grid() { ColumnDefinitions = new ColumnDefinitionCollection() { new ColumnDefinition() { Width = GridLength.Star }, new ColumnDefinition() { Width = GridLength.Star } } };

                // Both labels take GreyLabelStyle from this view's own Resources. The name sits
                // left-aligned in column 0 and the value right-aligned in column 1, and each
                // column gets half the width.
                var label = new Label() { Text = item.Name, Style = (Style)Resources["GreyLabelStyle"], HorizontalTextAlignment = TextAlignment.Start };
                Grid.SetColumn(label, 0);
                grid.Children.Add(label);
                var valueLabel = new Label() { Text = item.Value, Style = (Style)Resources["GreyLabelStyle"], HorizontalTextAlignment = TextAlignment.End, VerticalTextAlignment = TextAlignment.Center };
                Grid.SetColumn(valueLabel, 1);
                grid.Children.Add(valueLabel);

                container.Children.Add(grid);
                // A separator follows every row, including the last, with 5 units of space above
                // and below.
                container.Children.Add(new HorizontalSeparator() { Margin = new Thickness(0, 5, 0, 5) });
            }
        }
    }
}
