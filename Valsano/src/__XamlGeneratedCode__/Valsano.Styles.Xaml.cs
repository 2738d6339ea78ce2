/*
 * Builds the visual tree for one result card in code: a date heading, a three-column grid of time,
 * position and age grade, a two-column grid of pace and event number, a row of chips, and a
 * separator line. Each styled element gets its look from ApplyStyle, which resolves a keyed style
 * through StaticResourceExtension and assigns it as the element's Style. The chain of containers
 * passed to ApplyStyle tells that lookup where to search. Label text comes from bindings on the
 * card's binding context, so values only appear once the caller sets that context on the returned
 * view.
 */
namespace __XamlGeneratedCode__ {
    using Microsoft.Maui;
    using Microsoft.Maui.Controls;
    using Microsoft.Maui.Controls.Internals;
    using Microsoft.Maui.Controls.Xaml;
    using Microsoft.Maui.Controls.Xaml.Internals;

    public partial class __Type682CA0D1527B921A : global::Microsoft.Maui.Controls.ResourceDictionary {

        private sealed partial class cf {

            /// <summary>
            /// Each call builds a fresh, independent tree with its own name scope and returns its
            /// root, so one card can be produced per item with no state carried between calls.
            /// </summary>
            internal object LoadDataTemplate() {
                VerticalStackLayout card = new VerticalStackLayout();
                NameScope nameScope = new NameScope();
                // The scope is attached to the root and also passed first in the scope list that
                // ApplyStyle gives every style lookup, so all of this card's elements share it.
                NameScope.SetNameScope(card, nameScope);
                // Thickness takes left, top, right, bottom, so this puts 10 units of space above
                // the card only.
                card.SetValue(Layout.PaddingProperty, new Thickness(0, 10, 0, 0));

                Label dateLabel = new Label();
                dateLabel.SetBinding(Label.TextProperty, "FormattedDate");
                // The style gives the base look, and the font size, bold and margin set directly
                // below win over the same properties in the style, because local values outrank
                // style setters whatever order they are applied in.
                ApplyStyle(dateLabel, "BlackLabelStyle", nameScope, card);
                dateLabel.SetValue(Label.FontSizeProperty, 16D);
                dateLabel.SetValue(Label.FontAttributesProperty, FontAttributes.Bold);
                dateLabel.SetValue(View.MarginProperty, new Thickness(0, 0, 0, 10));
                card.Children.Add(dateLabel);

                Grid resultGrid = new Grid();
                // Three Star columns share the width equally, e.g. a 300-unit-wide grid gives each
                // column 100 units.
                resultGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                resultGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                resultGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                VerticalStackLayout timeColumn = new VerticalStackLayout();
                // Grid.Column is zero-based and is read by the grid that later holds this stack,
                // placing it in the leftmost column.
                timeColumn.SetValue(Grid.ColumnProperty, 0);
                Label timeCaption = new Label();
                timeCaption.SetValue(Label.TextProperty, "Time");
                // Ancestors are listed innermost first: column, grid, card. The chain is passed
                // explicitly because timeColumn is not yet added to resultGrid at this point, so
                // it could not be found by walking parents.
                ApplyStyle(timeCaption, "GreyLabelStyle", nameScope, timeColumn, resultGrid, card);
                timeCaption.SetValue(Label.FontSizeProperty, 10D);
                timeCaption.SetValue(Label.HorizontalTextAlignmentProperty, TextAlignment.Center);
                timeColumn.Children.Add(timeCaption);
                Label timeValue = new Label();
                // The text follows the binding context's FormattedTime property, and the other
                // value labels bind their own paths the same way.
                timeValue.SetBinding(Label.TextProperty, "FormattedTime");
                ApplyStyle(timeValue, "BlackLabelStyle", nameScope, timeColumn, resultGrid, card);
                timeValue.SetValue(Label.FontSizeProperty, 16D);
                timeValue.SetValue(Label.HorizontalTextAlignmentProperty, TextAlignment.Center);
                timeColumn.Children.Add(timeValue);
                resultGrid.Children.Add(timeColumn);

                VerticalStackLayout positionColumn = new VerticalStackLayout();
                // Column 1 is the middle of the three equal columns.
                positionColumn.SetValue(Grid.ColumnProperty, 1);
                Label positionCaption = new Label();
                positionCaption.SetValue(Label.TextProperty, "Position");
                ApplyStyle(positionCaption, "GreyLabelStyle", nameScope, positionColumn, resultGrid, card);
                positionCaption.SetValue(Label.FontSizeProperty, 10D);
                positionCaption.SetValue(Label.HorizontalTextAlignmentProperty, TextAlignment.Center);
                positionColumn.Children.Add(positionCaption);
                Label positionValue = new Label();
                positionValue.SetBinding(Label.TextProperty, "FormattedPosition");
                ApplyStyle(positionValue, "BlackLabelStyle", nameScope, positionColumn, resultGrid, card);
                positionValue.SetValue(Label.FontSizeProperty, 16D);
                positionValue.SetValue(Label.HorizontalTextAlignmentProperty, TextAlignment.Center);
                positionColumn.Children.Add(positionValue);
                resultGrid.Children.Add(positionColumn);

                VerticalStackLayout ageGradeColumn = new VerticalStackLayout();
                // Column 2 is the rightmost column.
                ageGradeColumn.SetValue(Grid.ColumnProperty, 2);
                Label ageGradeCaption = new Label();
                ageGradeCaption.SetValue(Label.TextProperty, "Age Grade");
                ApplyStyle(ageGradeCaption, "GreyLabelStyle", nameScope, ageGradeColumn, resultGrid, card);
                ageGradeCaption.SetValue(Label.FontSizeProperty, 10D);
                ageGradeCaption.SetValue(Label.HorizontalTextAlignmentProperty, TextAlignment.Center);
                ageGradeColumn.Children.Add(ageGradeCaption);
                Label ageGradeValue = new Label();
                ageGradeValue.SetBinding(Label.TextProperty, "AgeGrade");
                ApplyStyle(ageGradeValue, "BlackLabelStyle", nameScope, ageGradeColumn, resultGrid, card);
                ageGradeValue.SetValue(Label.FontSizeProperty, 16D);
                ageGradeValue.SetValue(Label.HorizontalTextAlignmentProperty, TextAlignment.Center);
                ageGradeColumn.Children.Add(ageGradeValue);
                resultGrid.Children.Add(ageGradeColumn);
                card.Children.Add(resultGrid);

                Grid detailGrid = new Grid();
                // Two Star columns give pace and event number half the width each.
                detailGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                detailGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                VerticalStackLayout paceColumn = new VerticalStackLayout();
                paceColumn.SetValue(Grid.ColumnProperty, 0);
                Label paceCaption = new Label();
                paceCaption.SetValue(Label.TextProperty, "Pace");
                ApplyStyle(paceCaption, "GreyLabelStyle", nameScope, paceColumn, detailGrid, card);
                paceCaption.SetValue(Label.FontSizeProperty, 10D);
                paceCaption.SetValue(Label.HorizontalTextAlignmentProperty, TextAlignment.Center);
                paceColumn.Children.Add(paceCaption);
                Label paceValue = new Label();
                paceValue.SetBinding(Label.TextProperty, "Pace");
                ApplyStyle(paceValue, "BlackLabelStyle", nameScope, paceColumn, detailGrid, card);
                paceValue.SetValue(Label.FontSizeProperty, 16D);
                paceValue.SetValue(Label.HorizontalTextAlignmentProperty, TextAlignment.Center);
                paceColumn.Children.Add(paceValue);
                detailGrid.Children.Add(paceColumn);

                VerticalStackLayout runNumberColumn = new VerticalStackLayout();
                runNumberColumn.SetValue(Grid.ColumnProperty, 1);
                Label runNumberCaption = new Label();
                runNumberCaption.SetValue(Label.TextProperty, "Event Number");
                ApplyStyle(runNumberCaption, "GreyLabelStyle", nameScope, runNumberColumn, detailGrid, card);
                runNumberCaption.SetValue(Label.FontSizeProperty, 10D);
                runNumberCaption.SetValue(Label.HorizontalTextAlignmentProperty, TextAlignment.Center);
                runNumberColumn.Children.Add(runNumberCaption);
                Label runNumberValue = new Label();
                runNumberValue.SetBinding(Label.TextProperty, "RunNumber");
                ApplyStyle(runNumberValue, "BlackLabelStyle", nameScope, runNumberColumn, detailGrid, card);
                // No font size is set here, so this label's size comes from BlackLabelStyle or the
                // label default, unlike the other value labels, which set 16 directly.
                runNumberValue.SetValue(Label.HorizontalTextAlignmentProperty, TextAlignment.Center);
                runNumberColumn.Children.Add(runNumberValue);
                detailGrid.Children.Add(runNumberColumn);
                card.Children.Add(detailGrid);

                HorizontalStackLayout chipRow = new HorizontalStackLayout();
                // Adds 10 units of space above the chip row and 5 below it, before the separator.
                chipRow.SetValue(View.MarginProperty, new Thickness(0, 10, 0, 5));

                global::Valsano.Controls.Chip eventTypeChip = new global::Valsano.Controls.Chip();
                // The chip's ancestors are only the row and the card, since it sits directly in
                // the row.
                ApplyStyle(eventTypeChip, "ChipStyle", nameScope, chipRow, card);
                Label eventTypeLabel = new Label();
                eventTypeLabel.SetBinding(Label.TextProperty, "EventTypeName");
                ApplyStyle(eventTypeLabel, "WhiteLabelStyle", nameScope, eventTypeChip, chipRow, card);
                eventTypeLabel.SetValue(Label.FontSizeProperty, 12D);
                eventTypeLabel.SetValue(Label.HorizontalTextAlignmentProperty, TextAlignment.Center);
                // The styled label becomes the chip's single content, so the chip shows the bound
                // event type name.
                eventTypeChip.SetValue(ContentView.ContentProperty, eventTypeLabel);
                chipRow.Children.Add(eventTypeChip);

                global::Valsano.Controls.Chip assistedChip = new global::Valsano.Controls.Chip();
                ApplyStyle(assistedChip, "ChipStyle", nameScope, chipRow, card);
                // Visibility follows IsAssisted, and a hidden child in a HorizontalStackLayout
                // takes no space, so the chips after it shift left.
                assistedChip.SetBinding(VisualElement.IsVisibleProperty, "IsAssisted");
                Label assistedLabel = new Label();
                assistedLabel.SetValue(Label.TextProperty, "assisted");
                ApplyStyle(assistedLabel, "WhiteLabelStyle", nameScope, assistedChip, chipRow, card);
                assistedLabel.SetValue(Label.FontSizeProperty, 12D);
                assistedLabel.SetValue(Label.HorizontalTextAlignmentProperty, TextAlignment.Center);
                assistedChip.SetValue(ContentView.ContentProperty, assistedLabel);
                chipRow.Children.Add(assistedChip);

                global::Valsano.Controls.Chip achievementsChip = new global::Valsano.Controls.Chip();
                ApplyStyle(achievementsChip, "ChipStyle", nameScope, chipRow, card);
                achievementsChip.SetBinding(VisualElement.IsVisibleProperty, "HasAchievements");
                HorizontalStackLayout achievementsContent = new HorizontalStackLayout();
                Image trophyIcon = new Image();
                // The light or dark image is chosen from the app's current theme and switches when
                // the theme changes.
                trophyIcon.SetAppTheme<ImageSource>(Image.SourceProperty, "trophy_light.png", "trophy_dark.png");
                // Fixing both dimensions at 14 keeps the icon in scale with the 12-size count
                // label next to it.
                trophyIcon.SetValue(VisualElement.HeightRequestProperty, 14D);
                trophyIcon.SetValue(VisualElement.WidthRequestProperty, 14D);
                achievementsContent.Children.Add(trophyIcon);
                Label achievementsCount = new Label();
                achievementsCount.SetBinding(Label.TextProperty, "TotalAchievements");
                // The count label is nested four deep (content stack, chip, row, card), and all
                // four are listed innermost first for the style lookup.
                ApplyStyle(achievementsCount, "WhiteLabelStyle", nameScope, achievementsContent, achievementsChip, chipRow, card);
                achievementsCount.SetValue(Label.FontSizeProperty, 12D);
                achievementsCount.SetValue(Label.HorizontalTextAlignmentProperty, TextAlignment.Center);
                achievementsCount.SetValue(Label.VerticalTextAlignmentProperty, TextAlignment.Center);
                achievementsContent.Children.Add(achievementsCount);
                achievementsChip.SetValue(ContentView.ContentProperty, achievementsContent);
                chipRow.Children.Add(achievementsChip);
                card.Children.Add(chipRow);

                BoxView separator = new BoxView();
                // The separator is added last, so it draws a line under each card's content when
                // cards are stacked.
                ApplyStyle(separator, "SeparatorStyle", nameScope, card);
                card.Children.Add(separator);
                // The root carries the name scope and all children; nothing else holds a reference
                // to them.
                return card;
            }

            /// <summary>
            /// Resolves a keyed style and sets it as the element's Style. It builds one array
            /// holding the element, then the given ancestors, then the class's parentValues. For
            /// example, three ancestors and two parentValues give a length of 6: index 0 is the
            /// element, 1–3 are the ancestors, and 4–5 are the parentValues.
            /// StaticResourceExtension searches the resources of the objects in that chain in
            /// order, so the nearest dictionary defining the key wins, and an unknown key makes
            /// ProvideValue throw.
            /// </summary>
            private void ApplyStyle(BindableObject element, string key, NameScope nameScope, params object[] ancestors) {
                object[] elementAndParents = new object[ancestors.Length + 1 + parentValues.Length];
                elementAndParents[0] = element;
                // Ancestors start at index 1, right after the element.
                ancestors.CopyTo(elementAndParents, 1);
                // parentValues fill the tail, so they are searched only after every ancestor given
                // by the caller.
                parentValues.CopyTo(elementAndParents, ancestors.Length + 1);
                // The target provider names StyleProperty as the property being set and supplies
                // the scopes in order: the card's own scope first, then _scope9 and _scope0.
                SimpleValueTargetProvider target = new SimpleValueTargetProvider(elementAndParents, VisualElement.StyleProperty, new NameScope[] { nameScope, _scope9, _scope0 }, false);
                XamlServiceProvider services = new XamlServiceProvider();
                // The extension asks its service provider for services by interface type, so the
                // same target object is registered under both interfaces it answers.
                services.Add(typeof(IProvideValueTarget), target);
                services.Add(typeof(IReferenceProvider), target);
                object style = new StaticResourceExtension { Key = key }.ProvideValue(services);
                // The style is assigned only after the lookup succeeds, so a missing key leaves
                // the element unstyled and the exception propagates out of LoadDataTemplate.
                element.SetValue(VisualElement.StyleProperty, style);
            }
        }
    }
}
