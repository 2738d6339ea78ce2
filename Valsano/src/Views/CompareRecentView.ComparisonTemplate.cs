/*
 * Builds the item view for a list of run comparisons in code. Each item stacks three bold, centred
 * header labels, then five rows that place a "Yours" value and a "Theirs" value on either side of
 * a fixed caption, then a separator. Every text binding is a path relative to the item's binding
 * context, so the bound object must expose the properties these paths name. Styles are looked up
 * by key in the view's own resources first and then in the application's.
 */
using Caliburn.Micro;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Valsano.Common;
using Valsano.Models;
using Valsano.ViewModels;
using SkiaSharp;

namespace Valsano.Views;

public partial class CompareRecentView : ContentView
{
    public CompareRecentView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// The comparisons list's item template: one block per run, built by CreateEventComparisonItem.
    /// </summary>
    private DataTemplate ComparisonDataTemplate => new DataTemplate(CreateEventComparisonItem);

    /// <summary>
    /// Runs for each item the template creates and returns a new view tree each time, so no two
    /// items share controls.
    /// </summary>
    internal View CreateEventComparisonItem()
    {
        var layout = new VerticalStackLayout { Padding = new Thickness(0, 10, 0, 0) };

        layout.Children.Add(CreateHeaderLabel("EventDate", new Thickness(0, 0, 0, 0)));
        layout.Children.Add(CreateHeaderLabel("EventShortName", new Thickness(0, 0, 0, 0)));
        // Only the last header gets a 5-unit bottom margin, which separates the header block from
        // the rows.
        layout.Children.Add(CreateHeaderLabel("EventNumber", new Thickness(0, 0, 0, 5)));

        var rows = new VerticalStackLayout();
        rows.Children.Add(CreateComparisonRow("Yours.Time", "Time", "Theirs.Time"));
        rows.Children.Add(CreateComparisonRow("Yours.Position", "Position", "Theirs.Position"));
        rows.Children.Add(CreateComparisonRow("Yours.AgeGrade", "Age Grade", "Theirs.AgeGrade"));
        rows.Children.Add(CreateComparisonRow("Yours.Pace", "Pace", "Theirs.Pace"));
        rows.Children.Add(CreateComparisonRow("Yours.FormattedHasVolunteered", "Volunteered", "Theirs.FormattedHasVolunteered"));
        layout.Children.Add(rows);

        layout.Children.Add(new BoxView { Style = FindStyle("SeparatorStyle") });

        return layout;
    }

    private Label CreateHeaderLabel(string path, Thickness margin)
    {
        var label = new Label
        {
            Style = FindStyle("BlackLabelStyle"),
            FontSize = 16,
            FontAttributes = FontAttributes.Bold,
            HorizontalTextAlignment = TextAlignment.Center,
            Margin = margin
        };
        label.SetBinding(Label.TextProperty, path);
        return label;
    }

    private Grid CreateComparisonRow(string yoursPath, string caption, string theirsPath)
    {
        // With star, auto and star columns, the caption keeps its own width in the middle and the
        // two values split the remaining width equally.
        var grid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Star)
            }
        };

        var yours = new Label
        {
            Style = FindStyle("GreyLabelStyle"),
            FontSize = 14
        };
        yours.SetBinding(Label.TextProperty, yoursPath);
        grid.Add(yours, 0);

        var captionLabel = new Label
        {
            Text = caption,
            Style = FindStyle("GreyLabelStyle"),
            FontSize = 14
        };
        grid.Add(captionLabel, 1);

        // End-aligned so the other runner's value sits against the right edge, mirroring your
        // value on the left.
        var theirs = new Label
        {
            Style = FindStyle("GreyLabelStyle"),
            FontSize = 14,
            HorizontalOptions = LayoutOptions.End,
            HorizontalTextAlignment = TextAlignment.End
        };
        theirs.SetBinding(Label.TextProperty, theirsPath);
        grid.Add(theirs, 2);

        return grid;
    }

    /// <summary>
    /// Returns null if neither dictionary has the key or its value is not a Style. Callers assign
    /// the result directly, so a missing key leaves that style unset.
    /// </summary>
    private Style FindStyle(string key)
    {
        if (Resources.TryGetValue(key, out var local))
            return local as Style;

        // Checked for null before its resources are read.
        var application = Application.Current;
        if (application != null && application.Resources.TryGetValue(key, out var shared))
            return shared as Style;

        return null;
    }
}
