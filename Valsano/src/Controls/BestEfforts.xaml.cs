/*
 * Lists the three fastest entries of a bound ValsanonerDetailed and rebuilds the rows in code each
 * time the object changes. The property callback first clears Container. It then either has
 * Configure fill the container and shows the control, or hides the control when the new value is
 * null. Configure sorts AllValsanos by Time and adds one two-column grid per entry, each followed
 * by a thin separator. With no entries it adds a single "No Data" label instead.
 */
namespace Valsano.Controls;

using Valsano.Common;
using Valsano.Models;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class BestEfforts : ContentView
{
	public BestEfforts()
	{
		InitializeComponent();
	}

	public static readonly BindableProperty ValsanonerProperty =
		BindableProperty.Create(nameof(Valsanoner), typeof(ValsanonerDetailed), typeof(BestEfforts), default(ValsanonerDetailed), BindingMode.OneWay, null, OnItemsChanged);

	#region "Properties"

	public ValsanonerDetailed Valsanoner
	{
		get => (ValsanonerDetailed)GetValue(ValsanonerProperty);
		set => SetValue(ValsanonerProperty, value);
	}

	#endregion

	private static void OnItemsChanged(BindableObject bindable, object oldValue, object newValue)
	{
		BestEfforts me = bindable as BestEfforts;
		VerticalStackLayout container = me.Container;
		// Clearing first means a rebuilt list never keeps rows from the previous object, including
		// when the value is set to null.
		container.Children.Clear();
		if (newValue is ValsanonerDetailed data)
		{
			if (data != null)
			{
				me.Configure(container, data);

				me.IsVisible = true;

				return;
			}
		}

		// Reached when the new value is null, which leaves the emptied control hidden.
		me.IsVisible = false;
	}

	private void Configure(VerticalStackLayout container, ValsanonerDetailed valsanoner)
	{
		// Sorting by ascending Time puts the fastest first. For example, times 5, 3, 8, 4 give 3,
		// 4, 5. With fewer than three entries, one row is made for each entry.
		var bestEfforts = valsanoner.AllValsanos.OrderBy(x => x.Time).Take(3).ToList();
		if (bestEfforts.Count == 0)
		{
			// With an empty AllValsanos a centred "No Data" label replaces the rows while the
			// control stays visible.
			container.Children.Add(new Label
			{
				Text = "No Data",
				Style = (Style)Resources["GreyLabelStyle"],
				FontSize = 14,
				HorizontalTextAlignment = TextAlignment.Center,
			});
			return;
		}

		foreach (var bestEffort in bestEfforts)
		{
			// The star column on the left stacks the name and date. The auto-width column on the
			// right stacks the time and average speed, aligned to the end.
			Grid grid = new()
			{
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = GridLength.Star },
					new ColumnDefinition { Width = GridLength.Auto }
				}
			};

			VerticalStackLayout column1 = new();
			Grid.SetColumn(column1, 0);
			column1.Children.Add(new Label
			{
				Text = bestEffort.ShortName,
				Style = (Style)Resources["GreyLabelStyle"],
				FontSize = 14,
				FontAttributes = FontAttributes.Bold
			});
			column1.Children.Add(new Label
			{
				Text = bestEffort.FormattedDate,
				Style = (Style)Resources["GreyLabelStyle"],
				FontSize = 12
			});
			grid.Children.Add(column1);

			VerticalStackLayout column2 = new();
			Grid.SetColumn(column2, 1);
			column2.Children.Add(new Label
			{
				Text = bestEffort.FormattedTime,
				Style = (Style)Resources["GreyLabelStyle"],
				HorizontalOptions = LayoutOptions.End,
				FontSize = 14,
				FontAttributes = FontAttributes.Bold
			});
			column2.Children.Add(new Label
			{
				Text = bestEffort.FormattedAverageSpeed,
				Style = (Style)Resources["GreyLabelStyle"],
				HorizontalOptions = LayoutOptions.End,
				FontSize = 12
			});
			grid.Children.Add(column2);

			container.Children.Add(grid);

			// A separator follows every row, the last one included.
			container.Children.Add(new BoxView
			{
				HeightRequest = 1,
				BackgroundColor = Colors.LightGray,
				Margin = new Thickness(0, 5, 0, 5)
			});
		}
	}
}
