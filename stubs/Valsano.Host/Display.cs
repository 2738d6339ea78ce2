// The phone's stand-in: draws the screen on top as indented text and finds what a command names
// on it. Lists are drawn through their item templates, as a phone would draw each row.
using System.Collections;
using System.Reflection;
using System.Text;
using Microsoft.Maui.Controls;
using The49.Maui.BottomSheet;

namespace Valsano.Host;

public sealed class Display
{
    /// <summary>
    /// Lists, grouped lists and map pins are drawn and made reachable only up to this many entries,
    /// and the rest of a list's items are only counted; a phone's list scrolls to every item.
    /// </summary>
    private const int MaxListItems = 25;

    private readonly StringBuilder _text = new();
    private readonly List<Target> _targets = new();
    private readonly List<Target> _pins = new();

    /// <summary>
    /// Something on the screen a command can reach, with the text it shows.
    /// </summary>
    public sealed record Target(string Text, string Kind, Element Element, Func<Task> Tap);

    public IReadOnlyList<Target> Targets => _targets;

    public string Text => _text.ToString();

    public static Display Draw(Window window)
    {
        var screen = new Display();
        screen.DrawPage(window.Page, 0);
        // Every modal on the stack is drawn after the main page, each at the top level, and all
        // their targets stay reachable, while a phone shows only the topmost modal over what lies
        // beneath it.
        foreach (var modal in window.Navigation.ModalStack)
        {
            screen.DrawPage(modal, 0);
        }

        if (BottomSheet.Current is { } sheet)
        {
            screen.Line(0, "[bottom sheet]");
            screen.DrawElement(sheet, 1);
        }

        // Pins lie under what is drawn over the map, such as a list of search results.
        screen._targets.AddRange(screen._pins);
        return screen;
    }

    public static Page TopPage(Window window)
    {
        var page = window.Navigation.ModalStack.LastOrDefault() ?? window.Page;
        while (true)
        {
            switch (page)
            {
                case FlyoutPage flyout:
                    page = flyout.Detail;
                    break;
                case NavigationPage navigation:
                    page = navigation.CurrentPage;
                    break;
                case TabbedPage tabbed when tabbed.CurrentPage != null:
                    page = tabbed.CurrentPage;
                    break;
                default:
                    return page;
            }
        }
    }

    private void DrawPage(Page page, int depth)
    {
        Dialogs.OnScreen(page);
        switch (page)
        {
            case FlyoutPage flyout:
                if (flyout.IsPresented)
                {
                    Line(depth, "[menu]");
                    DrawPage(flyout.Flyout, depth + 1);
                }
                else
                {
                    DrawPage(flyout.Detail, depth);
                }
                return;
            case NavigationPage navigation:
                DrawPage(navigation.CurrentPage, depth);
                return;
        }

        Line(depth, $"== {(string.IsNullOrWhiteSpace(page.Title) ? page.GetType().Name : page.Title)} ==");
        var toolbar = page.ToolbarItems.Where(x => x.IsEnabled).ToList();
        if (toolbar.Any())
        {
            Line(depth, "[toolbar] " + string.Join(" | ", toolbar.Select(ToolbarName)));
            foreach (var item in toolbar)
            {
                Add(ToolbarName(item), "toolbar item", item, () =>
                {
                    ((IMenuItemController)item).Activate();
                    return Task.CompletedTask;
                });
            }
        }

        switch (page)
        {
            case TabbedPage tabbed:
                Line(depth, "[tabs] " + string.Join(" | ", tabbed.Children.Select(x => x == tabbed.CurrentPage ? $"*{x.Title}*" : x.Title)));
                foreach (var tab in tabbed.Children)
                {
                    Add(tab.Title, "tab", tab, () =>
                    {
                        tabbed.CurrentPage = tab;
                        return Task.CompletedTask;
                    });
                }

                if (tabbed.CurrentPage != null)
                {
                    DrawPage(tabbed.CurrentPage, depth + 1);
                }
                break;
            case ContentPage content when content.Content != null:
                DrawElement(content.Content, depth + 1);
                break;
        }
    }

    /// <summary>
    /// A toolbar item shows its text, or else the file of its icon.
    /// </summary>
    private static string ToolbarName(ToolbarItem item)
    {
        return string.IsNullOrEmpty(item.Text) ? (item.IconImageSource as FileImageSource)?.File : item.Text;
    }

    private void DrawElement(Element element, int depth)
    {
        if (element is VisualElement { IsVisible: false })
        {
            return;
        }

        switch (element)
        {
            case Label label:
                var text = label.FormattedText?.ToString() ?? label.Text;
                if (!string.IsNullOrWhiteSpace(text))
                {
                    Line(depth, text);
                    AddTappable(text, "label", label);
                    foreach (var span in label.FormattedText?.Spans.Where(x => x.GestureRecognizers.OfType<TapGestureRecognizer>().Any()) ?? [])
                    {
                        Add(span.Text, "link", label, () =>
                        {
                            Tapped(span.GestureRecognizers.OfType<TapGestureRecognizer>().First(), label);
                            return Task.CompletedTask;
                        });
                    }
                }
                return;
            case Valsano.Controls.ComboButton combo:
                Line(depth, $"[button] {combo.Text}");
                Add(combo.Text, "button", combo, () =>
                {
                    ((IButtonController)combo.GetVisualTreeDescendants().OfType<Button>().First()).SendClicked();
                    return Task.CompletedTask;
                });
                return;
            case Button button:
                // Without text, a button shows the file of its image, or else its description.
                var caption = !string.IsNullOrEmpty(button.Text) ? button.Text : (button.ImageSource as FileImageSource)?.File ?? SemanticProperties.GetDescription(button);
                Line(depth, $"[button] {caption}");
                Add(caption, "button", button, () =>
                {
                    ((IButtonController)button).SendClicked();
                    return Task.CompletedTask;
                });
                return;
            case ImageButton imageButton:
                var name = imageButton.AutomationId ?? (imageButton.Source as FileImageSource)?.File;
                Line(depth, $"[image button] {name}");
                Add(name, "button", imageButton, () =>
                {
                    ((IButtonController)imageButton).SendClicked();
                    return Task.CompletedTask;
                });
                return;
            case Image { Source: StreamImageSource }:
                Line(depth, "[image] drawn");
                return;
            case Image { Source: not null and not FileImageSource } image:
                Line(depth, $"[image] {(image.Source as UriImageSource)?.Uri.ToString() ?? "picture"}");
                return;
            case Indiko.Maui.Controls.Markdown.MarkdownView { MarkdownText.Length: > 0 } markdown:
                Line(depth, markdown.MarkdownText);
                return;
            // Search bars, entries, editors and date pickers are only drawn here: none gets a
            // target, so a command cannot tap them as a phone's user could.
            case SearchBar searchBar:
                Line(depth, $"[search] {(string.IsNullOrEmpty(searchBar.Text) ? $"({searchBar.Placeholder})" : searchBar.Text)}");
                return;
            case Entry entry:
                Line(depth, $"[entry] {(string.IsNullOrEmpty(entry.Text) ? $"({entry.Placeholder})" : entry.IsPassword ? "****" : entry.Text)}");
                return;
            case Editor editor:
                Line(depth, $"[editor] {(string.IsNullOrEmpty(editor.Text) ? $"({editor.Placeholder})" : editor.Text)}");
                return;
            case Switch toggle:
                Line(depth, $"[switch] {(toggle.IsToggled ? "on" : "off")}");
                // A switch is tapped by the text beside it.
                Add(string.Join(" ", Texts(toggle.Parent)), "switch", toggle, () =>
                {
                    toggle.IsToggled = !toggle.IsToggled;
                    return Task.CompletedTask;
                });
                return;
            // A check box is only drawn and gets no target, so no command can toggle it, whereas a
            // tap on a phone toggles it.
            case CheckBox checkBox:
                Line(depth, $"[check] {(checkBox.IsChecked ? "x" : " ")}");
                return;
            case RadioButton radio:
                var choice = $"{radio.GroupName} {radio.Content}".Trim();
                Line(depth, $"[radio] ({(radio.IsChecked ? "x" : " ")}) {choice}");
                Add(choice, "radio button", radio, () =>
                {
                    radio.IsChecked = true;
                    return Task.CompletedTask;
                });
                return;
            case Picker picker:
                Line(depth, $"[picker] {picker.Title}: {(picker.SelectedIndex < 0 ? "-" : picker.Items[picker.SelectedIndex])}");
                // As on a phone, a tap lists the choices, and the next input line picks one.
                Add(picker.Title, "picker", picker, () =>
                {
                    _ = Choose(picker);
                    return Task.CompletedTask;
                });
                return;
            case DatePicker datePicker:
                Line(depth, $"[date] {datePicker.Date:dd MMMM yyyy}");
                return;
            case Image image when image.GestureRecognizers.Any():
                var file = (image.Source as FileImageSource)?.File;
                Line(depth, $"[image] {file}");
                AddTappable(file, "image", image);
                return;
            case ItemsView itemsView:
                DrawItems(itemsView, depth);
                return;
            case Valsano.Controls.MapEx map:
                var pins = map.CustomPins ?? new List<Valsano.Models.MapPin>();
                var centre = map.VisibleRegion?.Center;
                Line(depth, $"[map] {pins.Count} pins" + (map.CustomPolygons?.Count > 0 ? $", {map.CustomPolygons.Count} shapes" : "")
                    + (centre == null ? "" : $", at {centre.Latitude:0.###},{centre.Longitude:0.###}"));
                if (centre != null)
                {
                    // "tap map" taps the map at the centre of what it shows.
                    Add("map", "map", map, () =>
                    {
                        map.SendMapClicked(centre);
                        return Task.CompletedTask;
                    });
                }
                foreach (var pin in pins.Take(MaxListItems))
                {
                    Line(depth + 1, $"- {pin.ShortName}");
                    _pins.Add(new Target(pin.ShortName, "pin", map, () =>
                    {
                        pin.ClickedCommand.Execute(null);
                        return Task.CompletedTask;
                    }));
                }
                return;
            case Microsoft.Maui.Controls.ListView listView:
                DrawItems(listView, listView.ItemsSource, listView.ItemTemplate, depth);
                return;
            case LiveChartsCore.SkiaSharpView.Maui.CartesianChart chart:
                var shows = SemanticProperties.GetDescription(chart) ?? string.Join(", ", chart.XAxes?.FirstOrDefault()?.Labels ?? new List<string>());
                Line(depth, $"[chart] {chart.Series?.Count() ?? 0} series: {shows}");
                AddTappable($"chart {shows}", "chart", chart);
                return;
            case LiveChartsCore.SkiaSharpView.Maui.PieChart pie:
                Line(depth, "[pie] " + string.Join(", ", (pie.Series ?? []).Select(x => $"{x.Name} {string.Join(" ", x.Values?.Cast<object>() ?? [])}")));
                return;
            case Image image when SemanticProperties.GetDescription(image) is { } description:
                Line(depth, $"[image] {description}");
                return;
        }

        if (element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any() && element is not Layout { Children.Count: > 1 })
        {
            var text = string.Join(" ", Texts(element));
            AddTappable(text, "tap", element);
        }

        foreach (var child in Children(element))
        {
            DrawElement(child, depth);
        }
    }

    private static async Task Choose(Picker picker)
    {
        var choice = await Application.Current!.Windows[0].Page!.DisplayActionSheet(picker.Title, "Cancel", null, picker.Items.ToArray());
        if (picker.Items.Contains(choice))
        {
            picker.SelectedIndex = picker.Items.IndexOf(choice);
        }
    }

    private void DrawItems(ItemsView itemsView, int depth)
    {
        var items = itemsView.ItemsSource;
        var template = itemsView.ItemTemplate;
        if (items == null || !items.Cast<object>().Any())
        {
            if (itemsView.EmptyView is View emptyView)
            {
                DrawElement(emptyView, depth);
            }
            else if (itemsView.EmptyView is string empty)
            {
                Line(depth, empty);
            }
            return;
        }

        if (itemsView is GroupableItemsView { IsGrouped: true } grouped)
        {
            foreach (var group in items.Cast<object>().Take(MaxListItems))
            {
                if (grouped.GroupHeaderTemplate != null)
                {
                    DrawItem(itemsView, grouped.GroupHeaderTemplate, group, depth, false);
                }

                DrawItems(itemsView, group as IEnumerable, template, depth + 1);
            }
            return;
        }

        DrawItems(itemsView, items, template, depth);
        if (itemsView is StructuredItemsView { FooterTemplate: { } footer } structured)
        {
            DrawItem(itemsView, footer, structured.Footer, depth, false);
        }
    }

    private void DrawItems(Element list, IEnumerable items, DataTemplate template, int depth)
    {
        if (items == null)
        {
            return;
        }

        var all = items.Cast<object>().ToList();
        foreach (var item in all.Take(MaxListItems))
        {
            DrawItem(list, template, item, depth, true);
        }

        if (all.Count > MaxListItems)
        {
            Line(depth, $"... {all.Count - MaxListItems} more");
        }
    }

    /// <summary>
    /// Builds the row a template gives for the item, joined to the list so that its actions find
    /// the list's view model, and draws it; a tap on the row selects the item.
    /// </summary>
    private void DrawItem(Element list, DataTemplate template, object item, int depth, bool selectable)
    {
        var chosen = template is DataTemplateSelector selector ? selector.SelectTemplate(item, list) : template;
        var row = chosen?.CreateContent() switch
        {
            ViewCell cell => cell.View,
            View rowView => rowView,
            _ => null
        };

        if (row == null)
        {
            Line(depth, $"- {item}");
            if (selectable)
            {
                Add(item.ToString(), "list item", list, () => Select(list, item));
            }
            return;
        }

        row.BindingContext = item;
        row.Parent = list;
        var start = _text.Length;
        var targetsBefore = _targets.Count;
        DrawElement(row, depth + 1);
        if (_text.Length > start)
        {
            _text.Remove(start + depth * 2, 2).Insert(start + depth * 2, "- ");
        }

        if (selectable)
        {
            var text = string.Join(" ", Texts(row));
            _targets.Insert(targetsBefore, new Target(text, "list item", row, () => Select(list, item)));
        }
    }

    private static Task Select(Element list, object item)
    {
        switch (list)
        {
            case SelectableItemsView selectable:
                selectable.SelectedItem = item;
                break;
            case Microsoft.Maui.Controls.ListView listView:
                listView.SelectedItem = item;
                // The row tap is raised through the list view's NotifyRowTapped method with no
                // cell, unlike a phone, which passes the tapped row's cell; if no such method is
                // found, only SelectedItem changes and no row tap follows.
                listView.GetType().GetMethod("NotifyRowTapped", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, new[] { typeof(int), typeof(Cell) })
                    ?.Invoke(listView, new object[] { listView.ItemsSource.Cast<object>().ToList().IndexOf(item), null });
                break;
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// A label or frame that listens for taps, itself or through a parent, can be tapped.
    /// </summary>
    private void AddTappable(string text, string kind, Element element)
    {
        for (var current = element; current != null; current = current.Parent)
        {
            if (current is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is { } tap)
            {
                Add(text, kind, element, () =>
                {
                    Tapped(tap, view);
                    return Task.CompletedTask;
                });
                return;
            }

            if (current is ItemsView or Page)
            {
                return;
            }
        }
    }

    private static void Tapped(TapGestureRecognizer tap, View view)
    {
        // Only the view goes to SendTapped and every other parameter gets null, so a handler that
        // asks where the tap fell gets no position, unlike a tap on a phone.
        var sendTapped = typeof(TapGestureRecognizer).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
            .First(x => x.Name == "SendTapped");
        var arguments = sendTapped.GetParameters().Select((x, i) => i == 0 ? (object)view : null).ToArray();
        sendTapped.Invoke(tap, arguments);
    }

    private static IEnumerable<Element> Children(Element element)
    {
        return element switch
        {
            Layout layout => layout.Children.OfType<Element>(),
            ContentView contentView when contentView.Content != null => new[] { contentView.Content },
            Border border when border.Content != null => new[] { border.Content },
            ScrollView scrollView when scrollView.Content != null => new[] { scrollView.Content },
            RefreshView refreshView when refreshView.Content != null => new[] { refreshView.Content },
            _ => Enumerable.Empty<Element>()
        };
    }

    private static IEnumerable<string> Texts(Element element)
    {
        if (element is VisualElement { IsVisible: false })
        {
            yield break;
        }

        switch (element)
        {
            case Label label when !string.IsNullOrWhiteSpace(label.FormattedText?.ToString() ?? label.Text):
                yield return label.FormattedText?.ToString() ?? label.Text;
                yield break;
            case Button button:
                yield return button.Text;
                yield break;
            case Image { Source: not null and not FileImageSource }:
                yield return "[image]";
                yield break;
        }

        foreach (var text in Children(element).SelectMany(Texts))
        {
            yield return text;
        }
    }

    private void Add(string text, string kind, Element element, Func<Task> tap)
    {
        if (!string.IsNullOrWhiteSpace(text))
        {
            _targets.Add(new Target(text.Trim(), kind, element, tap));
        }
    }

    private void Line(int depth, string text)
    {
        foreach (var line in text.Split('\n'))
        {
            _text.Append(' ', depth * 2).AppendLine(line.TrimEnd());
        }
    }

    /// <summary>
    /// The target whose text is the one named, else the first whose text holds it.
    /// </summary>
    public Target Find(string text)
    {
        return _targets.FirstOrDefault(x => string.Equals(x.Text, text, StringComparison.OrdinalIgnoreCase))
               ?? _targets.FirstOrDefault(x => x.Text.Contains(text, StringComparison.OrdinalIgnoreCase));
    }
}
