/*
 * Builds two list-cell templates in code for a resource dictionary, each turning one Event item
 * into a horizontal row of labels. The constructor first loads the XAML part of the dictionary,
 * then assigns MainDataTemplate, a single row of position, name, time and date, and
 * SummaryDataTemplate, a taller row that adds location and a framed pace and event type. Both
 * templates pass their finished row through MainActionViewCellTemplate before wrapping it in a
 * ViewCell. All labels get their text by binding to Event properties, so each cell shows whatever
 * item the list binds to it.
 */
using Valsano.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Valsano.Themes
{
	public partial class SingleEventTemplate : ResourceDictionary
	{
		public SingleEventTemplate()
		{
			// InitializeComponent loads the dictionary's XAML markup, and the code-built templates
			// are set only after it returns.
			InitializeComponent();

			// The lambda runs once for each cell the list creates, so every cell gets its own
			// fresh set of views; building the labels outside it would share one view tree between
			// cells.
			MainDataTemplate = new DataTemplate(() =>
			{
				var stackLayout = new StackLayout
				{
					Orientation = StackOrientation.Horizontal,
					HorizontalOptions = LayoutOptions.FillAndExpand,
				};

				var position = new Label
				{
					Margin = 0,
					Padding = 0,
					HorizontalOptions = LayoutOptions.End,
					AnchorX = 0,
				};
				// The binding path is the property name as a string, resolved against the cell's
				// binding context; nameof keeps it matched to Event if the property is renamed.
				position.SetBinding(Label.TextProperty, nameof(Event.FormattedPosition));

				var eventName = new Label
				{
					Margin = 0,
					Padding = 0,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.CenterAndExpand,
				};
				eventName.SetBinding(Label.TextProperty, nameof(Event.EventName));

				var time = new Label
				{
					Margin = 0,
					Padding = 0,
					HorizontalOptions = LayoutOptions.End,
				};
				time.SetBinding(Label.TextProperty, nameof(Event.FormattedTime));

				var date = new Label
				{
					Margin = 0,
					Padding = 0,
					HorizontalOptions = LayoutOptions.End,
				};
				date.SetBinding(Label.TextProperty, nameof(Event.FormattedDate));

				// Children are laid out left to right in the order they are added: position, name,
				// time, date.
				stackLayout.Children.Add(position);
				stackLayout.Children.Add(eventName);
				stackLayout.Children.Add(time);
				stackLayout.Children.Add(date);

				var viewCell = new ViewCell { View = this.MainActionViewCellTemplate(stackLayout) };
				return viewCell;
			});

			SummaryDataTemplate = new DataTemplate(() =>
			{
				// Thickness(0, 15) gives no horizontal margin and 15 units above and below, so
				// summary rows are taller than main rows.
				var stackLayout = new StackLayout
				{
					Margin = new Thickness(0, 15),
					Orientation = StackOrientation.Horizontal,
					HorizontalOptions = LayoutOptions.FillAndExpand,
				};

				var stackLayout1 = new StackLayout
				{
					Orientation = StackOrientation.Horizontal,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.CenterAndExpand,
				};

				var position = new Label
				{
					Margin = 0,
					Padding = 0,
					HorizontalOptions = LayoutOptions.End,
					AnchorX = 0,
				};
				position.SetBinding(Label.TextProperty, nameof(Event.FormattedPosition));

				var location = new Label
				{
					Margin = 0,
					Padding = 0,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.Fill,
					VerticalTextAlignment = TextAlignment.Center,
				};
				location.SetBinding(Label.TextProperty, nameof(Event.Location));

				var time = new Label
				{
					Margin = 0,
					Padding = 0,
					VerticalOptions = LayoutOptions.FillAndExpand,
					VerticalTextAlignment = TextAlignment.Center,
				};
				time.SetBinding(Label.TextProperty, nameof(Event.FormattedTime));

				var stackLayout2 = new StackLayout
				{
					Orientation = StackOrientation.Vertical,
					VerticalOptions = LayoutOptions.CenterAndExpand,
					HorizontalOptions = LayoutOptions.CenterAndExpand,
				};

				// Pace is drawn at size 28 and aligned to the bottom, with the event type aligned
				// to the top beneath it, so the two sit close together in the middle of the row.
				var pace = new Label
				{
					Margin = 0,
					Padding = 0,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.End,
					FontSize = 28,
					VerticalTextAlignment = TextAlignment.End,
					HorizontalTextAlignment = TextAlignment.Center,
				};
				pace.SetBinding(Label.TextProperty, nameof(Event.Pace));

				var eventType = new Label
				{
					Margin = 0,
					Padding = 0,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.Start,
					VerticalTextAlignment = TextAlignment.Start,
					HorizontalTextAlignment = TextAlignment.Center,
				};
				eventType.SetBinding(Label.TextProperty, nameof(Event.EventTypeName));

				var date = new Label
				{
					Margin = 0,
					Padding = 0,
					VerticalOptions = LayoutOptions.CenterAndExpand,
					VerticalTextAlignment = TextAlignment.Center,
					HorizontalOptions = LayoutOptions.EndAndExpand,
					HorizontalTextAlignment = TextAlignment.End,
				};
				date.SetBinding(Label.TextProperty, nameof(Event.FormattedDate));

				// Zero padding with a white border draws an outline tight around the pace and
				// event type.
				var frame = new Frame
				{
					Margin = 0,
					Padding = new Thickness(0, 0),
					BorderColor = Color.White,
				};

				stackLayout1.Children.Add(position);
				stackLayout1.Children.Add(location);
				stackLayout1.Children.Add(time);

				stackLayout2.Children.Add(pace);
				stackLayout2.Children.Add(eventType);

				frame.Content = stackLayout2;

				// The row reads position, location and time, then the framed pace block, then the
				// date pushed to the far end by EndAndExpand.
				stackLayout.Children.Add(stackLayout1);
				stackLayout.Children.Add(frame);
				stackLayout.Children.Add(date);

				var viewCell = new ViewCell { View = this.MainActionViewCellTemplate(stackLayout) };
				return viewCell;
			});
		}
	}
}
