/*
 * Builds, in code, the layout for one event row: a bold date, a two-by-two grid of statistics, a
 * rounded badge with the event type, and a separator. LoadDataTemplate creates the outer stack and
 * calls CreateStatistic once for each grid cell. Styles and colours come through GetResource, so
 * those keys must already be in the application resources when a row is built. Each binding gives
 * only a path, so the values come from the row's binding context, which is expected to expose the
 * Event members named.
 */
using Valsano.Common;
using Xamarin.Forms;

namespace __XamlGeneratedCode__
{
	public partial class __Type06b1f87bc6fa4980a1563c53693a6ecc : ResourceDictionary
	{
		private sealed partial class h
		{
			internal object LoadDataTemplate()
			{
				var layout = new StackLayout
				{
					Padding = new Thickness(10, 10, 10, 0)
				};

				var dateLabel = new Label
				{
					Style = (Style)GetResource("BlackLabelStyle"),
					FontSize = 16,
					FontAttributes = FontAttributes.Bold,
					Margin = new Thickness(0, 0, 0, 10)
				};
				// nameof keeps the binding path in step with the Event property name.
				dateLabel.SetBinding(Label.TextProperty, nameof(Event.FormattedDate));
				layout.Children.Add(dateLabel);

				var grid = new Grid();
				grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
				// The arguments are row then column, so Week and Runs share the top row, and Best
				// Time and Pace share the bottom row.
				grid.Children.Add(CreateStatistic("Week", nameof(Event.Week), 0, 0));
				grid.Children.Add(CreateStatistic("Runs", nameof(Event.RunCount), 0, 1));
				grid.Children.Add(CreateStatistic("Best Time", nameof(Event.FormattedTime), 1, 0));
				grid.Children.Add(CreateStatistic("Pace", nameof(Event.Pace), 1, 1));
				layout.Children.Add(grid);

				var typeLabel = new Label
				{
					Style = (Style)GetResource("GreyLabelStyle"),
					FontSize = 12,
					TextColor = Color.White,
					HorizontalTextAlignment = TextAlignment.Center
				};
				typeLabel.SetBinding(Label.TextProperty, nameof(Event.EventTypeName));

				// With HorizontalOptions set to Start, the badge is only as wide as its text
				// instead of stretching across the row.
				var typeFrame = new Frame
				{
					CornerRadius = 10f,
					BackgroundColor = (Color)GetResource("ColourPrimary"),
					HasShadow = false,
					HorizontalOptions = LayoutOptions.Start,
					VerticalOptions = LayoutOptions.Start,
					Padding = new Thickness(8, 2, 8, 2),
					Margin = new Thickness(0, 6, 0, 0),
					Content = typeLabel
				};
				layout.Children.Add(typeFrame);

				var separator = new BoxView
				{
					Style = (Style)GetResource("SeparatorStyle")
				};
				layout.Children.Add(separator);

				return layout;
			}

			private static StackLayout CreateStatistic(string caption, string valuePath, int row, int column)
			{
				var statistic = new StackLayout();
				// The attached row and column are set before the caller adds this stack to the
				// grid, so it lands in the given cell.
				Grid.SetRow(statistic, row);
				Grid.SetColumn(statistic, column);

				var captionLabel = new Label
				{
					Text = caption,
					Style = (Style)GetResource("GreyLabelStyle"),
					FontSize = 10,
					HorizontalTextAlignment = TextAlignment.Center
				};
				statistic.Children.Add(captionLabel);

				var valueLabel = new Label
				{
					Style = (Style)GetResource("BlackLabelStyle"),
					FontSize = 16,
					HorizontalTextAlignment = TextAlignment.Center
				};
				valueLabel.SetBinding(Label.TextProperty, valuePath);
				statistic.Children.Add(valueLabel);

				return statistic;
			}

			private static object GetResource(string key)
			{
				// Needs Application.Current to be set and the key to be present; the callers'
				// casts also need the stored value to have the expected type.
				return Application.Current.Resources[key];
			}
		}
	}
}
