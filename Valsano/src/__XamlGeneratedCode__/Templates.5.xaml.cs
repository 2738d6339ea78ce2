/*
 * Holds one resource dictionary type and its nested helpers. cl pairs a getter and a setter for
 * each of five Event properties (AthleteName, AtheletIsSupporter, Location, Role and RunNumber),
 * plus functions that hand the event back as object. cm builds the visual item for one event and
 * resolves the styles that item needs. cn carries the same context fields as cm. cm expects
 * parentValues and root to be filled in before LoadDataTemplate runs, because every style lookup
 * reads them; with neither set, lookups reach only application resources.
 */
namespace __XamlGeneratedCode__
{
    public partial class __Type682CA0D1527B921A : global::Microsoft.Maui.Controls.ResourceDictionary
    {
        private sealed partial class cl
        {
            /// <summary>
            /// Returns the event itself with a true flag. No type test is made, so the flag is true
            /// even when a is null.
            /// </summary>
            private static (global::Valsano.Common.Event, bool) alq(global::Valsano.Common.Event a)
            {
                return new(a, true);
            }
            /// <summary>
            /// Each getter in this class has this shape: it yields the property value and true, or
            /// default when the type test fails. The flag lets a caller tell a real value from a
            /// failed match, since a null name and a missing event would otherwise look alike.
            /// </summary>
            private static (string, bool) alr(global::Valsano.Common.Event a)
            {
                // The pattern test fails for a null reference, so the property is never read
                // through null.
                if (a is global::Valsano.Common.Event c)
                {
                    return new(c.AthleteName, true);
                }
                // default here is (null, false). For the bool and int getters below it is (false,
                // false) and (0, false).
                return default;
            }
            /// <summary>
            /// Setter paired with alr. When a does not match Event, as with a null reference,
            /// nothing is written and no exception is raised.
            /// </summary>
            private static void als(global::Valsano.Common.Event a, string b)
            {
                if (a is global::Valsano.Common.Event c)
                {
                    c.AthleteName = b;
                    return;
                }
            }
            /// <summary>
            /// Returns the argument unchanged as object. alw, alz, amc and amf do the same, one
            /// beside each getter and setter pair.
            /// </summary>
            private static object alt(global::Valsano.Common.Event a)
            {
                return a;
            }
            /// <summary>
            /// Getter for the supporter flag. A false first item is ambiguous on its own; only the
            /// second item says whether the event was actually read.
            /// </summary>
            private static (bool, bool) alu(global::Valsano.Common.Event a)
            {
                if (a is global::Valsano.Common.Event c)
                {
                    return new(c.AtheletIsSupporter, true);
                }
                return default;
            }
            /// <summary>
            /// Setter paired with alu. It writes the flag only when a matches Event.
            /// </summary>
            private static void alv(global::Valsano.Common.Event a, bool b)
            {
                if (a is global::Valsano.Common.Event c)
                {
                    c.AtheletIsSupporter = b;
                    return;
                }
            }
            private static object alw(global::Valsano.Common.Event a)
            {
                return a;
            }
            /// <summary>
            /// Getter and setter pair for Location, with the same null handling as the AthleteName
            /// pair.
            /// </summary>
            private static (string, bool) alx(global::Valsano.Common.Event a)
            {
                if (a is global::Valsano.Common.Event c)
                {
                    return new(c.Location, true);
                }
                return default;
            }
            private static void aly(global::Valsano.Common.Event a, string b)
            {
                if (a is global::Valsano.Common.Event c)
                {
                    c.Location = b;
                    return;
                }
            }
            private static object alz(global::Valsano.Common.Event a)
            {
                return a;
            }
            /// <summary>
            /// Getter and setter pair for Role, with the same null handling as above.
            /// </summary>
            private static (string, bool) ama(global::Valsano.Common.Event a)
            {
                if (a is global::Valsano.Common.Event c)
                {
                    return new(c.Role, true);
                }
                return default;
            }
            private static void amb(global::Valsano.Common.Event a, string b)
            {
                if (a is global::Valsano.Common.Event c)
                {
                    c.Role = b;
                    return;
                }
            }
            private static object amc(global::Valsano.Common.Event a)
            {
                return a;
            }
            /// <summary>
            /// RunNumber getter. For example, an event with RunNumber 3 gives (3, true), and a null
            /// reference gives (0, false), so 0 alone does not prove a run number was read.
            /// </summary>
            private static (int, bool) amd(global::Valsano.Common.Event a)
            {
                if (a is global::Valsano.Common.Event c)
                {
                    return new(c.RunNumber, true);
                }
                return default;
            }
            /// <summary>
            /// Setter paired with amd. The int is assigned as given, with no range check.
            /// </summary>
            private static void ame(global::Valsano.Common.Event a, int b)
            {
                if (a is global::Valsano.Common.Event c)
                {
                    c.RunNumber = b;
                    return;
                }
            }
            private static object amf(global::Valsano.Common.Event a)
            {
                return a;
            }
        }

        /// <summary>
        /// Builds the visual item for one event and looks up the styles it uses, from the context
        /// held in the fields below.
        /// </summary>
        private sealed class cm
        {
            /// <summary>
            /// Objects searched in array order for resources before root is tried. Each one counts
            /// only if it is a ResourceDictionary or a VisualElement. A null array is treated as
            /// empty.
            /// </summary>
            internal object?[] parentValues;
            /// <summary>
            /// The owning dictionary, searched second by FindResource.
            /// </summary>
            internal global::__XamlGeneratedCode__.__Type682CA0D1527B921A root;
            /// <summary>
            /// Thirty-six name scopes, _scope0 to _scope35. None of the code shown here reads them.
            /// </summary>
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope0;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope1;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope2;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope3;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope4;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope5;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope6;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope7;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope8;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope9;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope10;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope11;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope12;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope13;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope14;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope15;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope16;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope17;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope18;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope19;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope20;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope21;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope22;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope23;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope24;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope25;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope26;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope27;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope28;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope29;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope30;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope31;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope32;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope33;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope34;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope35;
            public cm()
            {
            }
            /// <summary>
            /// Returns a new VerticalStackLayout holding a two-column header row and a separator
            /// below it. Text comes from bindings, so the values appear once the layout's
            /// BindingContext is an Event.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var layout = new global::Microsoft.Maui.Controls.VerticalStackLayout();
                // Only the top edge gets padding (5), which spaces this item from the one above
                // it.
                layout.Padding = new global::Microsoft.Maui.Thickness(0, 5, 0, 0);

                var grid = new global::Microsoft.Maui.Controls.Grid();
                // Two equal star columns split the width evenly, for example 200 and 200 out of
                // 400.
                grid.ColumnDefinitions.Add(new global::Microsoft.Maui.Controls.ColumnDefinition { Width = global::Microsoft.Maui.GridLength.Star });
                grid.ColumnDefinitions.Add(new global::Microsoft.Maui.Controls.ColumnDefinition { Width = global::Microsoft.Maui.GridLength.Star });

                var dateLabel = new global::Microsoft.Maui.Controls.Label();
                global::Microsoft.Maui.Controls.Grid.SetColumn(dateLabel, 0);
                // nameof makes the compiler check that FormattedDate exists on Event, while the
                // binding itself uses the plain path string against the runtime BindingContext.
                dateLabel.SetBinding(global::Microsoft.Maui.Controls.Label.TextProperty, new global::Microsoft.Maui.Controls.Binding(nameof(global::Valsano.Common.Event.FormattedDate)));
                dateLabel.SetValue(global::Microsoft.Maui.Controls.VisualElement.StyleProperty, FindResource("BlackLabelStyle"));
                // A value set directly on the label takes precedence over the same property in
                // BlackLabelStyle, so the size stays 14 whatever that style sets.
                dateLabel.FontSize = 14;
                // Start in column 0 and End in column 1 push the date to the left edge and the
                // time to the right edge.
                dateLabel.HorizontalOptions = global::Microsoft.Maui.Controls.LayoutOptions.Start;
                grid.Children.Add(dateLabel);

                var timeLabel = new global::Microsoft.Maui.Controls.Label();
                // Same setup as the date label but in column 1, bound to FormattedTime.
                global::Microsoft.Maui.Controls.Grid.SetColumn(timeLabel, 1);
                timeLabel.SetBinding(global::Microsoft.Maui.Controls.Label.TextProperty, new global::Microsoft.Maui.Controls.Binding(nameof(global::Valsano.Common.Event.FormattedTime)));
                timeLabel.SetValue(global::Microsoft.Maui.Controls.VisualElement.StyleProperty, FindResource("BlackLabelStyle"));
                timeLabel.FontSize = 14;
                timeLabel.HorizontalOptions = global::Microsoft.Maui.Controls.LayoutOptions.End;
                grid.Children.Add(timeLabel);

                layout.Children.Add(grid);

                // The separator has no size or color of its own, so its look depends entirely on
                // SeparatorStyle being found.
                var separator = new global::Microsoft.Maui.Controls.BoxView();
                separator.SetValue(global::Microsoft.Maui.Controls.VisualElement.StyleProperty, FindResource("SeparatorStyle"));
                layout.Children.Add(separator);

                // Nothing in this method fills in names or reads the scope fields.
                return layout;
            }

            /// <summary>
            /// Resolves a resource key by searching from the nearest context outward, and returns
            /// the first match. For example, if both root and the application define
            /// BlackLabelStyle, the root's entry is used. If the key is found nowhere, the result
            /// is null, and that null is what LoadDataTemplate passes to SetValue.
            /// </summary>
            private object FindResource(string key)
            {
                // The null-coalescing fallback keeps an unset parentValues from throwing here. The
                // search simply moves on to root.
                foreach (var parent in parentValues ?? global::System.Array.Empty<object>())
                {
                    // A parent that is itself a dictionary is checked directly.
                    if (parent is global::Microsoft.Maui.Controls.ResourceDictionary dictionary && dictionary.TryGetValue(key, out var value))
                    {
                        return value;
                    }
                    // For a visual element, its own Resources are checked. Only that dictionary is
                    // searched, not the element's ancestors.
                    if (parent is global::Microsoft.Maui.Controls.VisualElement element && element.Resources.TryGetValue(key, out value))
                    {
                        return value;
                    }
                }
                // The null check allows cm to be used before root has been assigned.
                if (root != null && root.TryGetValue(key, out var rootValue))
                {
                    return rootValue;
                }
                // Application.Current is null when no application is running, for example in
                // isolated tests. In that case this step is skipped.
                if (global::Microsoft.Maui.Controls.Application.Current != null && global::Microsoft.Maui.Controls.Application.Current.Resources.TryGetValue(key, out var appValue))
                {
                    return appValue;
                }
                // Reached only when no level held the key.
                return null;
            }
        }

        private sealed partial class cn
        {
            /// <summary>
            /// Same lookup context as cm's parentValues and root. In the code shown, cn has no
            /// methods that read these fields.
            /// </summary>
            internal object?[] parentValues;
            internal global::__XamlGeneratedCode__.__Type682CA0D1527B921A root;
            /// <summary>
            /// Thirty-six name scopes, matching the set in cm.
            /// </summary>
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope0;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope1;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope2;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope3;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope4;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope5;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope6;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope7;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope8;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope9;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope10;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope11;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope12;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope13;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope14;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope15;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope16;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope17;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope18;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope19;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope20;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope21;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope22;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope23;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope24;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope25;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope26;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope27;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope28;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope29;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope30;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope31;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope32;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope33;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope34;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope35;
            public cn()
            {
            }
        }
    }
}
