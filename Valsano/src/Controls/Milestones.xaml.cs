/*
 * Shows a runner's milestone clubs as a vertical list, rebuilt whenever the bound Valsanoner value
 * changes. The property-changed callback clears the Container layout and then either fills it
 * through Configure or hides the control. Configure asks ValsanoClubsCalculator for the clubs,
 * including the next milestone. For each club it adds a row with the name and status, a progress
 * bar, and a separator.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using Valsano.Common;

namespace Valsano.Controls;

[XamlCompilation(XamlCompilationOptions.Compile)] 
public partial class Milestones : ContentView
{
    public Milestones()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Setting this directly or through a binding raises OnItemsChanged, which rebuilds the whole
    /// list.
    /// </summary>
    public ValsanonerDetailed Valsanoner
    {
        get { return (ValsanonerDetailed)GetValue(ValsanonerProperty); }
        set { SetValue(ValsanonerProperty, value); }
    }

    /// <summary>
    /// The default is null, so the control starts without rows until a value arrives.
    /// </summary>
    public static readonly BindableProperty ValsanonerProperty = BindableProperty.Create(nameof(Valsanoner), typeof(ValsanonerDetailed), typeof(Milestones), default(ValsanonerDetailed), BindingMode.OneWay, propertyChanged: OnItemsChanged);

    static void OnItemsChanged(BindableObject bindable, object oldValue, object newValue)
    {
        // implement the control's internal calculations based on the value of BindableProperty
        var me = bindable as Milestones;

        // Clear the items
        var container = me.Container;
        // Clearing first makes each change replace the earlier rows instead of appending to them.
        container.Children.Clear();

        // A null value, or one of another type, leaves the container empty and hides the control.
        if (newValue is ValsanonerDetailed valsanoner && valsanoner != null)
        {
            me.Configure(container, valsanoner);
            me.IsVisible = true;
        }
        else
        {
            me.IsVisible = false;
        }
    }

    private void Configure(VerticalStackLayout container, ValsanonerDetailed valsanoner)
    {
        // For each club (eg. 50 Runs)
        var clubs = ValsanoClubsCalculator.GetClubs(valsanoner, includeNextMilestone: true);
        foreach (var club in clubs)
        {
            // Two equal star columns split the row in half, with the name on the left and the
            // status on the right.
            var horizontal = new Grid
            {
                ColumnDefinitions = new ColumnDefinitionCollection { 
                    new ColumnDefinition { Width = GridLength.Star }, 
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };

            var valsanonerClubName = new Label
            {
                Text = club.Name,
                Style = (Style)Resources["GreyLabelStyle"],
                HorizontalTextAlignment = TextAlignment.Start,
            };
            Grid.SetColumn(valsanonerClubName, 0);
            horizontal.Children.Add(valsanonerClubName);

            // Unlocked clubs show their date through DateParser, and locked ones show a count such
            // as "37 / 50".
            var valsanonerClubDate = new Label
            {
                Text = club.IsUnlocked ? DateParser.ToDateAgo(club.Date, "dd MMMM yyyy") : $"{club.Current} / {club.Target}",
                Style = (Style)Resources["GreyLabelStyle"],
                HorizontalTextAlignment = TextAlignment.End,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetColumn(valsanonerClubDate, 1);
            horizontal.Children.Add(valsanonerClubDate);
            
            // ProgressBar
            var progressBar = new ProgressBar
            {
                Style = (Style)Resources["ProgressStyle"],
                Progress = (club.Progress / 100d),
            };
            // Progress was scaled from a percentage to ProgressBar's 0–1 range, so 40 becomes 0.4.
            // Only on iOS does the bar get a 5-unit top margin.
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                progressBar.Margin = new Thickness(0, 5, 0, 0);
            } 

            // Add to container
            container.Children.Add(horizontal);
            // Each club adds three children in order: the grid, the bar and a separator. The last
            // club is also followed by a separator.
            container.Children.Add(progressBar);

            // Add a Separator at the end
            container.Children.Add(new BoxView
            {
                HeightRequest = 1,
                BackgroundColor = Colors.LightGray,
                Margin = new Thickness(0, 5, 0, 5),
            });
        }
    }



}
