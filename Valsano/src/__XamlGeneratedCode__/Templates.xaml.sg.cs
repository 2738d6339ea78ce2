/*
 * Builds a header view for one event item: a bold date line, a two-column grid of captioned name
 * and status values, a row holding a chip with the event type name, and a separator. Bound text
 * resolves against the binding context through the paths FormattedDate, Name and EventTypeName, so
 * the labels stay empty until a context with those properties is set. Each styled element looks up
 * its style by key in the running application's resources through FindStyle while the tree is
 * built.
 */
namespace __XamlGeneratedCode__
{
    public partial class __Type682CA0D1527B921A : global::Microsoft.Maui.Controls.ResourceDictionary
    {
        private sealed partial class EventHeaderTemplate
        {
            /// <summary>
            /// Each call creates new controls, so no element is shared between items that use this
            /// template; the caller receives the VerticalStackLayout root typed as object.
            /// </summary>
            internal object LoadDataTemplate()
            {
                global::Microsoft.Maui.Controls.VerticalStackLayout root = new global::Microsoft.Maui.Controls.VerticalStackLayout();
                // Only top padding of 10 is set, separating this header from whatever sits above
                // it.
                root.Padding = new global::Microsoft.Maui.Thickness(0.0, 10.0, 0.0, 0.0);

                global::Microsoft.Maui.Controls.Label dateLabel = new global::Microsoft.Maui.Controls.Label();
                // The binding has a path but no source, so it resolves against the label's binding
                // context.
                dateLabel.SetBinding(global::Microsoft.Maui.Controls.Label.TextProperty, new global::Microsoft.Maui.Controls.Binding("FormattedDate"));
                dateLabel.Style = FindStyle("BlackLabelStyle");
                // FontSize and FontAttributes set here are local values, which take precedence
                // over setters for the same properties in the looked-up style.
                dateLabel.FontSize = 16.0;
                dateLabel.FontAttributes = global::Microsoft.Maui.Controls.FontAttributes.Bold;
                dateLabel.Margin = new global::Microsoft.Maui.Thickness(0.0, 0.0, 0.0, 10.0);
                root.Children.Add(dateLabel);

                global::Microsoft.Maui.Controls.Grid detailsGrid = new global::Microsoft.Maui.Controls.Grid();
                // Two Star columns share the width equally; a 300-wide grid gives each column 150.
                detailsGrid.ColumnDefinitions.Add(new global::Microsoft.Maui.Controls.ColumnDefinition { Width = global::Microsoft.Maui.GridLength.Star });
                detailsGrid.ColumnDefinitions.Add(new global::Microsoft.Maui.Controls.ColumnDefinition { Width = global::Microsoft.Maui.GridLength.Star });

                global::Microsoft.Maui.Controls.VerticalStackLayout nameColumn = new global::Microsoft.Maui.Controls.VerticalStackLayout();
                // Column 0 places the name on the left half; the status column below goes in
                // column 1.
                global::Microsoft.Maui.Controls.Grid.SetColumn(nameColumn, 0);
                global::Microsoft.Maui.Controls.Label nameCaption = new global::Microsoft.Maui.Controls.Label();
                nameCaption.Text = "Name";
                nameCaption.Style = FindStyle("GreyLabelStyle");
                nameCaption.FontSize = 10.0;
                nameCaption.HorizontalTextAlignment = global::Microsoft.Maui.TextAlignment.Center;
                nameColumn.Children.Add(nameCaption);
                global::Microsoft.Maui.Controls.Label nameValue = new global::Microsoft.Maui.Controls.Label();
                nameValue.SetBinding(global::Microsoft.Maui.Controls.Label.TextProperty, new global::Microsoft.Maui.Controls.Binding("Name"));
                nameValue.Style = FindStyle("BlackLabelStyle");
                nameValue.FontSize = 16.0;
                nameValue.HorizontalTextAlignment = global::Microsoft.Maui.TextAlignment.Center;
                nameColumn.Children.Add(nameValue);
                detailsGrid.Children.Add(nameColumn);

                global::Microsoft.Maui.Controls.VerticalStackLayout statusColumn = new global::Microsoft.Maui.Controls.VerticalStackLayout();
                global::Microsoft.Maui.Controls.Grid.SetColumn(statusColumn, 1);
                global::Microsoft.Maui.Controls.Label statusCaption = new global::Microsoft.Maui.Controls.Label();
                statusCaption.Text = "Status";
                statusCaption.Style = FindStyle("GreyLabelStyle");
                statusCaption.FontSize = 10.0;
                statusCaption.HorizontalTextAlignment = global::Microsoft.Maui.TextAlignment.Center;
                statusColumn.Children.Add(statusCaption);
                global::Microsoft.Maui.Controls.Label statusValue = new global::Microsoft.Maui.Controls.Label();
                statusValue.Text = "Complete";
                statusValue.Style = FindStyle("BlackLabelStyle");
                statusValue.FontSize = 16.0;
                statusValue.HorizontalTextAlignment = global::Microsoft.Maui.TextAlignment.Center;
                statusColumn.Children.Add(statusValue);
                detailsGrid.Children.Add(statusColumn);

                root.Children.Add(detailsGrid);

                global::Microsoft.Maui.Controls.HorizontalStackLayout chipRow = new global::Microsoft.Maui.Controls.HorizontalStackLayout();
                chipRow.Margin = new global::Microsoft.Maui.Thickness(0.0, 10.0, 0.0, 5.0);
                global::Valsano.Controls.Chip eventTypeChip = new global::Valsano.Controls.Chip();
                eventTypeChip.Style = FindStyle("ChipStyle");
                global::Microsoft.Maui.Controls.Label eventTypeLabel = new global::Microsoft.Maui.Controls.Label();
                eventTypeLabel.SetBinding(global::Microsoft.Maui.Controls.Label.TextProperty, new global::Microsoft.Maui.Controls.Binding("EventTypeName"));
                eventTypeLabel.Style = FindStyle("WhiteLabelStyle");
                eventTypeLabel.FontSize = 12.0;
                eventTypeLabel.HorizontalTextAlignment = global::Microsoft.Maui.TextAlignment.Center;
                // The event type label is placed inside the chip through
                // ContentView.ContentProperty rather than a typed property.
                eventTypeChip.SetValue(global::Microsoft.Maui.Controls.ContentView.ContentProperty, eventTypeLabel);
                chipRow.Children.Add(eventTypeChip);
                root.Children.Add(chipRow);

                // Added last, so the separator sits below the chip row at the bottom of the
                // header.
                global::Microsoft.Maui.Controls.BoxView separator = new global::Microsoft.Maui.Controls.BoxView();
                separator.Style = FindStyle("SeparatorStyle");
                root.Children.Add(separator);

                return root;
            }

            /// <summary>
            /// Returns null when no application is running, when the key is absent, or when the
            /// resource under the key is not a Style; callers assign that null directly, which
            /// leaves the element without an explicit style, so a misspelled key gives no error.
            /// </summary>
            private static global::Microsoft.Maui.Controls.Style FindStyle(string key)
            {
                // Starting from null lets the cast below return null when the lookup is skipped.
                object value = null;
                if (global::Microsoft.Maui.Controls.Application.Current != null)
                    global::Microsoft.Maui.Controls.Application.Current.Resources.TryGetValue(key, out value);
                return value as global::Microsoft.Maui.Controls.Style;
            }
        }
    }
}
