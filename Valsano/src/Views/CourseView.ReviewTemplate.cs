/*
 * Builds in code the view for one review in a list. A header row holds the title and an options
 * button. Below it come an expandable body, a horizontal image strip shown only when the review
 * has images, and a footer with meta text, a like toggle and a like count. A separator closes the
 * item. Each binding path names a Review member, so the tree expects a Review as its binding
 * context. Styles, converters and colours come from ResolveResource by key. Taps and selections
 * are routed through Caliburn.Micro message strings that pass the item's data context to named
 * actions.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Valsano.Behaviours;
using Valsano.Common;
using Valsano.Controls;

namespace Valsano.Views;

public partial class CourseView : ContentPage
{
    private sealed partial class ReviewTemplate
    {
        /// <summary>
        /// Each call builds a new tree, so no control is shared between items; the signature
        /// matches the Func&lt;object&gt; that DataTemplate takes, as used for ReviewImageTemplate
        /// below.
        /// </summary>
        internal object LoadDataTemplate()
        {
            var titleLabel = new Label
            {
                Style = (Style)ResolveResource("BlackLabelStyle"),
                FontSize = 16.0,
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(0.0, 0.0, 5.0, 10.0)
            };
            titleLabel.SetBinding(Label.TextProperty, nameof(Review.Title));

            var optionsButton = new ImageButton
            {
                BackgroundColor = Colors.Transparent,
                VerticalOptions = LayoutOptions.Start,
                HeightRequest = 30.0,
                WidthRequest = 30.0,
                Margin = new Thickness(5.0, 0.0, 0.0, 0.0)
            };
            // Column 1 is the Auto column, so the button keeps its width and a long title wraps in
            // the Star column instead of pushing the button off.
            Grid.SetColumn(optionsButton, 1);
            // SetAppTheme takes the light value first, so the light theme shows the dark icon and
            // the dark theme shows the light one.
            optionsButton.SetAppTheme<ImageSource>(ImageButton.SourceProperty, "more_vert_dark.png", "more_vert_light.png");
            // On Clicked, Caliburn.Micro calls ShowReviewOptions with this item's data context,
            // the bound review, as the argument.
            optionsButton.SetValue(Caliburn.Micro.Maui.Message.AttachProperty, "[Event Clicked] = [Action ShowReviewOptions($dataContext)]");

            var headerGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Auto)
                }
            };
            headerGrid.Children.Add(titleLabel);
            headerGrid.Children.Add(optionsButton);

            var bodyLabel = new ExpandableLabel
            {
                Style = (Style)ResolveResource("GreyLabelStyle"),
                FontSize = 14.0,
                Margin = new Thickness(0.0, 0.0, 0.0, 5.0)
            };
            bodyLabel.SetBinding(Label.TextProperty, nameof(Review.Body));

            var imagesView = new CollectionView
            {
                HeightRequest = 45.0,
                ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal),
                SelectionMode = SelectionMode.Single
            };
            imagesView.SetBinding(ItemsView.ItemsSourceProperty, nameof(Review.Images));
            // The selected image is kept on the review itself, and the SelectionChanged message
            // below passes that same review to ReviewImageSelected.
            imagesView.SetBinding(SelectableItemsView.SelectedItemProperty, nameof(Review.SelectedImage));
            imagesView.SetValue(Caliburn.Micro.Maui.Message.AttachProperty, "[Event SelectionChanged] = [Action ReviewImageSelected($dataContext)]");
            // The image items get the same root, so their resource lookups follow the same
            // page-then-application order.
            imagesView.ItemTemplate = new DataTemplate(new ReviewImageTemplate { root = root }.LoadDataTemplate);

            var imagesLayout = new VerticalStackLayout
            {
                Margin = new Thickness(0.0, 5.0, 0.0, 10.0)
            };
            // Hiding the wrapper rather than the CollectionView also drops its margin when
            // HasImages is false.
            imagesLayout.SetBinding(VisualElement.IsVisibleProperty, nameof(Review.HasImages));
            imagesLayout.Children.Add(imagesView);

            var metaLabel = new Label
            {
                Style = (Style)ResolveResource("BlackLabelStyle"),
                FontSize = 12.0,
                LineBreakMode = LineBreakMode.WordWrap,
                VerticalTextAlignment = TextAlignment.Center
            };
            metaLabel.SetBinding(Label.TextProperty, nameof(Review.ReviewMeta));

            var likeButton = new ImageButton
            {
                BackgroundColor = Colors.Transparent,
                WidthRequest = 30.0,
                HeightRequest = 30.0
            };
            likeButton.SetAppTheme<ImageSource>(ImageButton.SourceProperty, "thumb_up_dark.png", "thumb_up_light.png");
            // BooleanNotConverter inverts Liked, so this outline button shows only while the
            // review is not liked; likedButton binds Liked directly, so exactly one of the two is
            // visible.
            likeButton.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(Review.Liked), converter: (IValueConverter)ResolveResource("BooleanNotConverter")));
            likeButton.SetValue(Caliburn.Micro.Maui.Message.AttachProperty, "[Event Clicked] = [Action LikeReview($dataContext)]");

            var likedButton = new ImageButton
            {
                Source = ImageSource.FromFile("thumb_up_filled_dark.png"),
                BackgroundColor = Colors.Transparent,
                WidthRequest = 30.0,
                HeightRequest = 30.0
            };
            likedButton.SetBinding(VisualElement.IsVisibleProperty, nameof(Review.Liked));
            likedButton.Behaviors.Add(new TintImageBehaviour
            {
                TintColourLight = (Color)ResolveResource("ColourPrimary"),
                TintColourDark = (Color)ResolveResource("ColourPrimaryDarkMode")
            });

            // A Grid with no row or column definitions places both buttons in the same cell, so
            // toggling visibility swaps them in place.
            var likeGrid = new Grid();
            likeGrid.Children.Add(likeButton);
            likeGrid.Children.Add(likedButton);

            var likesLabel = new Label
            {
                Style = (Style)ResolveResource("BlackLabelStyle"),
                FontSize = 14.0,
                VerticalTextAlignment = TextAlignment.Center
            };
            likesLabel.SetBinding(Label.TextProperty, nameof(Review.Likes));

            var likesLayout = new HorizontalStackLayout
            {
                Margin = new Thickness(5.0, 0.0, 0.0, 0.0)
            };
            // The likes group goes in the footer's Auto column, so the meta text wraps in the Star
            // column beside it.
            Grid.SetColumn(likesLayout, 1);
            likesLayout.Children.Add(likeGrid);
            likesLayout.Children.Add(likesLabel);

            var footerGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Auto)
                }
            };
            footerGrid.Children.Add(metaLabel);
            footerGrid.Children.Add(likesLayout);

            var separator = new BoxView
            {
                Style = (Style)ResolveResource("SeparatorStyle")
            };

            // Children are added top to bottom in display order, and the top padding spaces each
            // item from the separator of the one above.
            var layout = new VerticalStackLayout
            {
                Padding = new Thickness(0.0, 10.0, 0.0, 0.0)
            };
            layout.Children.Add(headerGrid);
            layout.Children.Add(bodyLabel);
            layout.Children.Add(imagesLayout);
            layout.Children.Add(footerGrid);
            layout.Children.Add(separator);
            return layout;
        }

        /// <summary>
        /// Root's own resources are checked only when root is a VisualElement; otherwise the
        /// application resources are used, and null is returned when neither has the key.
        /// </summary>
        private object ResolveResource(string key)
        {
            if (root is VisualElement page && page.Resources.TryGetValue(key, out object value))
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
}
