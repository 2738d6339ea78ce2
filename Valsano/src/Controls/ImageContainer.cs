/*
 * Shows a horizontal row of small images built from a bound list, and hides itself when the list
 * is null or empty. Each time Items is set, the grid is rebuilt: one Auto column per image, placed
 * between two Star columns that share the leftover width and so keep the row centred.
 */
using Microsoft.Maui.Controls;
using Valsano.Common;
using Image = Valsano.Common.Image;

namespace Valsano.Controls;

public class ImageContainer : Grid
{
    public ImageContainer()
    {
        // Starts hidden, so nothing takes space until a non-empty list is bound.
        IsVisible = false;
    }

    #region Items

    public static readonly BindableProperty ItemsProperty = BindableProperty.Create(nameof(Items), typeof(IList<Image>), typeof(ImageContainer), defaultBindingMode: BindingMode.OneWay, propertyChanged: OnItemsChanged);

    public IList<Image> Items
    {
        get => (IList<Image>)GetValue(ItemsProperty);
        set => SetValue(ItemsProperty, value);
    }

    private static void OnItemsChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var self = bindable as ImageContainer;
        // Children and columns are both cleared first, so a new list replaces the old row instead
        // of adding to it; a null or empty list leaves an empty, hidden grid.
        self.Children.Clear();
        self.ColumnDefinitions.Clear();

        if (newValue is IList<Image> list && list.Any())
        {
            // For three images the columns are Star, Auto, Auto, Auto, Star, and the images sit in
            // columns 1 to 3.
            self.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = GridLength.Star
            });

            for (int i = 0; i < list.Count; i++)
            {
                self.ColumnDefinitions.Add(new ColumnDefinition
                {
                    Width = GridLength.Auto
                });

                var element = new Microsoft.Maui.Controls.Image
                {
                    Source = (ImageSource)list[i].Source,
                    HeightRequest = 40,
                    WidthRequest = 40,
                    HorizontalOptions = LayoutOptions.Center,
                    Margin = new Thickness(5)
                };

                // The item's Alt text becomes what a screen reader announces for that image.
                SemanticProperties.SetDescription(element, list[i].Alt);
                // The index is offset by one because column 0 is the leading Star spacer.
                Grid.SetColumn(element, i + 1);
                self.Children.Add(element);
            }

            self.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = GridLength.Star
            });

            self.IsVisible = true;
        }
        else
        {
            self.IsVisible = false;
        }
    }

    #endregion
}
