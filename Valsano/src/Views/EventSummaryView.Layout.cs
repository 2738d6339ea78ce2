using System;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Valsano.Controls;

namespace Valsano.Views
{
	/// <summary>
	/// Event summary view - layout
	/// </summary>
	public partial class EventSummaryView : ContentView
	{
		/// <summary>
		/// The statistics shown at the top of the summary, in display order
		/// </summary>
		static readonly string[] statistics =
		{
			"LastVisit",
			"TotalRuns",
			"PB",
			"BestAgeGrading",
			"BestOverallPosition",
			"TotalDistance",
			"TotalDaysAttendance",
			"AverageTime",
			"AverageFinishPosition",
			"VolunteerCredits",
			"DistinctVolunteerRoles",
			"VolunteerRatio",
		};

		/// <summary>
		/// Builds the view
		/// </summary>
		void InitializeComponent()
		{
			var colours = new ResourceDictionary();
			Resources = colours;
			colours.SetAndCreateSource<Themes.ColoursDictionary>(new Uri("../Themes/Colours.xaml;assembly=Valsano", UriKind.RelativeOrAbsolute));

			Style = FindStyle("ContentViewStyle");

			var summary = new VerticalStackLayout();

			foreach (var path in statistics)
			{
				var label = new Label
				{
					Style = FindStyle("GreyLabelStyle"),
					FontSize = 16,
					HorizontalTextAlignment = TextAlignment.Center,
				};
				if (path == "LastVisit")
					label.Margin = new Thickness(0, 20, 0, 0);
				label.SetBinding(Label.TextProperty, path);
				summary.Add(label);

				summary.Add(new BoxView
				{
					Style = FindStyle("SeparatorStyle"),
					Margin = new Thickness(15, 10, 15, 10),
				});
			}

			var charts = new VerticalStackLayout();
			charts.SetBinding(VisualElement.IsVisibleProperty, "ChartsVisible");

			charts.Add(Heading("Recent Analysis", 20));
			charts.Add(Caption("most recent time compared to all others", true, 20));
			var percentileChart = new PercentileChart
			{
				Margin = new Thickness(10, 0, 10, 20),
			};
			percentileChart.SetBinding(PercentileChart.PercentileProperty, "MostRecentPercentileOverall");
			charts.Add(percentileChart);

			charts.Add(Heading("Annual Analysis", 20));
			charts.Add(Caption("fastest time for each year"));
			charts.Add(Caption("lower is faster | tap chart to expand"));
			charts.Add(ChartPanel("ExpandAnnualLineChartCommand", new LineChart(), LineChart.ConfigProperty, "AnnualLineChartConfig"));
			charts.Add(Caption("min and max time for each year with standard deviation"));
			charts.Add(Caption("smaller range is more consistent | tap chart to expand"));
			charts.Add(ChartPanel("ExpandAnnualCandlestickChartCommand", new CandlestickChart(), CandlestickChart.ConfigProperty, "AnnualCandlestickChartConfig"));

			charts.Add(Heading("Time Analysis", 0));
			charts.Add(Caption("last six valsano times"));
			charts.Add(Caption("lower is faster | tap chart to expand"));
			charts.Add(ChartPanel("ExpandTimeChartCommand", new LineChart(), LineChart.ConfigProperty, "TimeChartConfig"));

			charts.Add(Heading("Age Grade Analysis", 0));
			charts.Add(Caption("last six valsano age grades"));
			charts.Add(Caption("higher is faster | tap chart to expand"));
			charts.Add(ChartPanel("ExpandAgeChartCommand", new LineChart(), LineChart.ConfigProperty, "AgeGradeChartConfig"));

			charts.Add(Heading("Pace Analysis", 0));
			charts.Add(Caption("last six valsano paces"));
			charts.Add(Caption("lower is faster | tap chart to expand"));
			charts.Add(ChartPanel("ExpandPaceChartCommand", new LineChart(), LineChart.ConfigProperty, "PaceChartConfig"));

			summary.Add(charts);

			var scroller = new ScrollView
			{
				Orientation = ScrollOrientation.Vertical,
				VerticalScrollBarVisibility = ScrollBarVisibility.Never,
				Content = summary,
			};

			var grid = new Grid
			{
				Margin = new Thickness(16),
			};
			grid.Add(scroller);

			Content = grid;
		}

		/// <summary>
		/// Finds a style in the view's resources or the application's resources
		/// </summary>
		/// <param name="key">The style key</param>
		/// <returns>The style, or null when not found</returns>
		Style FindStyle(string key)
		{
			// Looks in this view's dictionary first, then the application's, so a key defined here
			// overrides the app-wide one. With no current application the second lookup counts as
			// not found.
			if (Resources.TryGetValue(key, out var value) || (Application.Current?.Resources.TryGetValue(key, out value) ?? false))
				return value as Style;
			// A missing key leaves the element's Style null rather than throwing.
			return null;
		}

		/// <summary>
		/// Creates a section heading
		/// </summary>
		/// <param name="text">The heading text</param>
		/// <param name="top">The top margin</param>
		Label Heading(string text, double top) => new Label
		{
			Text = text,
			Style = FindStyle("GreyLabelStyle"),
			FontSize = 16,
			FontAttributes = FontAttributes.Bold,
			Margin = new Thickness(15, top, 0, 5),
		};

		/// <summary>
		/// Creates a small explanatory caption
		/// </summary>
		/// <param name="text">The caption text</param>
		/// <param name="bold">If set to <c>true</c> the caption is bold</param>
		/// <param name="bottom">The bottom margin</param>
		Label Caption(string text, bool bold = false, double bottom = 0)
		{
			var label = new Label
			{
				Text = text,
				Style = FindStyle("GreyLabelStyle"),
				FontSize = 10,
			};
			if (bold)
				label.FontAttributes = FontAttributes.Bold;
			// The left inset of 15 matches Heading so captions line up under their section titles.
			label.Margin = new Thickness(15, 0, 0, bottom);
			return label;
		}

		/// <summary>
		/// Wraps a chart in a panel that runs a command when tapped
		/// </summary>
		/// <param name="commandPath">The command binding path</param>
		/// <param name="chart">The chart</param>
		/// <param name="configProperty">The chart's config property</param>
		/// <param name="configPath">The config binding path</param>
		static VerticalStackLayout ChartPanel(string commandPath, View chart, BindableProperty configProperty, string configPath)
		{
			var panel = new VerticalStackLayout
			{
				Margin = new Thickness(0, 0, 0, 20),
			};

			// The tap recognizer sits on the panel, not the chart, so a tap anywhere on the panel,
			// chart included, runs the bound command.
			var tap = new TapGestureRecognizer();
			// The command path is resolved against the inherited binding context, the same one
			// that supplies the chart config.
			tap.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
			panel.GestureRecognizers.Add(tap);

			chart.SetBinding(configProperty, configPath);
			// Fixed height; a chart inside a vertical stack would otherwise get no height
			// constraint.
			chart.HeightRequest = 200;
			panel.Add(chart);

			return panel;
		}
	}
}
