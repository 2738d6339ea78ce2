/*
 * Builds the course page in code. Page resources, including the merged colour dictionary, are set
 * up first, because FindStyle searches them before the application's resources. A banner, notices,
 * tags, the detail rows, action buttons, recent visits, reviews and a no-data view are stacked
 * inside a scroll view, which sits inside a refresh view. Each element is bound by property name
 * to the view model. Buttons are wired either to a bound command or to a Caliburn action message.
 */
using System;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Valsano.Controls;
using Valsano.Converters;

namespace Valsano.Views
{
	/// <summary>
	/// Course view - layout, built from the bindings and actions of CourseViewModel
	/// </summary>
	public partial class CourseView : ContentPage
	{
		/// <summary>
		/// The course details in display order: caption and view model property
		/// </summary>
		static readonly (string Caption, string Path)[] details =
		{
			("Start time", "StartTimeText"),
			("Average attendance", "AverageAttendance"),
			("Records", "Records"),
			("Cafe", "Cafe"),
			("Facilities", "Facilities"),
			("Directions", "Directions"),
			("Event number", "EventNumberText"),
		};

		/// <summary>
		/// The buttons below the details: text and view model action
		/// </summary>
		static readonly (string Text, string Action)[] actions =
		{
			("Course map", null),
			("Navigate", "LaunchNavigation"),
			("Email the event team", "LaunchEmail"),
			("Latest results", "NavigateToValsanoResults"),
			("My results", "NavigateToMyResults"),
			("Event schedule", "NavigateToEventSchedule"),
			("Detailed statistics", "NavigateToDetailedStatistics"),
			("Event survey", "NavigateToEventSurvey"),
		};

		/// <summary>
		/// Builds the view
		/// </summary>
		void InitializeComponent()
		{
			var booleanNotConverter = new BooleanNotConverter();
			var colours = new ResourceDictionary();
			colours.SetAndCreateSource<Themes.ColoursDictionary>(new Uri("../Themes/Colours.xaml;assembly=Valsano", UriKind.RelativeOrAbsolute));
			Resources = new ResourceDictionary { { "BooleanNotConverter", booleanNotConverter } };
			Resources.MergedDictionaries.Add(colours);

			this.SetBinding(TitleProperty, "DisplayName");
			Style = FindStyle("ContentPageStyle");

			var favourite = new ToolbarItemEx { Text = "Favourite", Order = ToolbarItemOrder.Primary };
			favourite.SetBinding(ToolbarItemEx.ThemeAwareSourceProperty, "FavouriteIcon");
			favourite.SetBinding(MenuItem.CommandProperty, "FavouriteCommand");
			ToolbarItems.Add(favourite);

			var page = new VerticalStackLayout { Padding = new Thickness(16) };

			var cancellations = new BannerView();
			cancellations.SetBinding(BannerView.MessageProperty, "CancellationText");
			cancellations.SetBinding(BannerView.VariantProperty, "CancellationBannerVariant");
			cancellations.SetBinding(BannerView.CommandProperty, "NavigateToCancellationsCommand");
			cancellations.SetBinding(VisualElement.IsVisibleProperty, "HasCancellations");
			page.Add(cancellations);

			page.Add(CreateNotice("This event has not started yet", "ShowNotStartedWarning", null));
			page.Add(CreateNotice("This is a private event", "IsPrivate", null));
			page.Add(CreateNotice(null, "HasVisited", "VisitedText"));
			page.Add(CreateNotice(null, "IsPlanned", "PlannedText"));

			// Tags, coloured by the view model
			var tags = new FlexLayout { Wrap = Microsoft.Maui.Layouts.FlexWrap.Wrap, Margin = new Thickness(0, 5) };
			BindableLayout.SetItemTemplate(tags, new DataTemplate(() =>
			{
				var tag = new Label { TextColor = Microsoft.Maui.Graphics.Colors.White, FontSize = 12, Padding = new Thickness(6, 2), Margin = new Thickness(0, 0, 5, 5) };
				tag.SetBinding(Label.TextProperty, "Label");
				tag.SetBinding(VisualElement.BackgroundColorProperty, "BackgroundColour");
				return tag;
			}));
			tags.SetBinding(BindableLayout.ItemsSourceProperty, "Tags");
			page.Add(tags);

			var translation = new Label { Style = FindStyle("PrimaryLabelStyle"), FontSize = 14, Margin = new Thickness(0, 5) };
			translation.SetBinding(Label.TextProperty, "TranslationText");
			translation.SetBinding(VisualElement.IsVisibleProperty, "ShowTranslationOption");
			var translationTap = new TapGestureRecognizer();
			translationTap.SetBinding(TapGestureRecognizer.CommandProperty, "TranslationCommand");
			translation.GestureRecognizers.Add(translationTap);
			page.Add(translation);

			// Course information, hidden while loading or when there is none
			var information = new VerticalStackLayout();
			information.SetBinding(VisualElement.IsVisibleProperty, "NoData", converter: booleanNotConverter);

			var summary = new Label { Style = FindStyle("BlackLabelStyle"), FontSize = 16, FontAttributes = FontAttributes.Bold, Margin = new Thickness(0, 10, 0, 5) };
			summary.SetBinding(Label.TextProperty, "Summary");
			information.Add(summary);

			var description = new ExpandableLabel { Style = FindStyle("GreyLabelStyle"), FontSize = 14 };
			description.SetBinding(Label.TextProperty, "Description");
			information.Add(description);

			foreach (var (caption, path) in details)
			{
				information.Add(new BoxView { Style = FindStyle("SeparatorStyle"), Margin = new Thickness(0, 10, 0, 5) });
				var captionLabel = new Label { Text = caption, Style = FindStyle("BlackLabelStyle"), FontSize = 14, FontAttributes = FontAttributes.Bold };
				var valueLabel = new Label { Style = FindStyle("GreyLabelStyle"), FontSize = 14 };
				valueLabel.SetBinding(Label.TextProperty, path);
				information.Add(captionLabel);
				information.Add(valueLabel);
			}

			var eventNumberHelp = new Button { Text = "Why is there no event number?", Style = FindStyle("OutlinedLargeButtonStyle") };
			eventNumberHelp.SetBinding(Button.CommandProperty, "EventNumberSummaryCommand");
			eventNumberHelp.SetBinding(VisualElement.IsVisibleProperty, "ShowEventNumberHelp");
			information.Add(eventNumberHelp);
			page.Add(information);

			page.Add(new BoxView { Style = FindStyle("SeparatorStyle"), Margin = new Thickness(0, 10) });
			foreach (var (text, action) in actions)
			{
				var button = new Button { Text = text, Style = FindStyle("OutlinedLargeButtonStyle"), Margin = new Thickness(0, 0, 0, 5) };
				if (action == null)
					button.SetBinding(Button.CommandProperty, "ExpandMapCommand");
				else
					button.SetValue(Caliburn.Micro.Maui.Message.AttachProperty, $"[Event Clicked] = [Action {action}]");
				if (action == "NavigateToMyResults")
					button.SetBinding(VisualElement.IsVisibleProperty, "HasVisited");
				page.Add(button);
			}

			// Your latest visits to this event
			var visits = new VerticalStackLayout { Margin = new Thickness(0, 10, 0, 0) };
			BindableLayout.SetItemTemplate(visits, new DataTemplate(() =>
			{
				var visit = new Label { Style = FindStyle("GreyLabelStyle"), FontSize = 14 };
				visit.SetBinding(Label.TextProperty, new MultiBinding
				{
					Bindings = { new Binding("FormattedDate"), new Binding("EventTypeName"), new Binding("FormattedTime") },
					StringFormat = "{0}  {1}  {2}"
				});
				return visit;
			}));
			visits.SetBinding(BindableLayout.ItemsSourceProperty, "Results");
			visits.SetBinding(VisualElement.IsVisibleProperty, "HasVisited");
			page.Add(visits);

			// Reviews
			page.Add(new Label { Text = "Reviews", Style = FindStyle("PrimaryLabelStyle"), FontSize = 16, Margin = new Thickness(0, 15, 0, 5) });
			var writeReview = new Button { Text = "Write a review", Style = FindStyle("OutlinedLargeButtonStyle") };
			writeReview.SetValue(Caliburn.Micro.Maui.Message.AttachProperty, "[Event Clicked] = [Action NavigateToWriteReview]");
			page.Add(writeReview);

			var reviews = new VerticalStackLayout();
			BindableLayout.SetItemTemplate(reviews, new DataTemplate(new ReviewTemplate { root = this }.LoadDataTemplate));
			reviews.SetBinding(BindableLayout.ItemsSourceProperty, "Reviews");
			reviews.SetBinding(VisualElement.IsVisibleProperty, "AnyReviews");
			page.Add(reviews);

			var noReviews = new Label { Text = "No reviews yet", Style = FindStyle("GreyLabelStyle"), FontSize = 14, Margin = new Thickness(0, 10) };
			noReviews.SetBinding(VisualElement.IsVisibleProperty, "AnyReviews", converter: booleanNotConverter);
			page.Add(noReviews);

			var moreReviews = new Button { Text = "More reviews", Style = FindStyle("OutlinedLargeButtonStyle") };
			moreReviews.SetBinding(VisualElement.IsVisibleProperty, "LoadMoreVisible");
			moreReviews.SetValue(Caliburn.Micro.Maui.Message.AttachProperty, "[Event Clicked] = [Action NavigateToReviews]");
			page.Add(moreReviews);

			var noData = new EmptyView { Headline = "No Data", Detail = "We couldn't load this event" };
			noData.SetBinding(VisualElement.IsVisibleProperty, "NoData");
			page.Add(noData);

			// Setting IsLoading makes the refresh view run RefreshCommand, which loads the course
			var refreshView = new RefreshView { Style = FindStyle("RefreshViewStyle"), Content = new ScrollView { Content = page } };
			refreshView.SetBinding(RefreshView.IsRefreshingProperty, "IsLoading");
			refreshView.SetBinding(RefreshView.CommandProperty, "RefreshCommand");
			Content = refreshView;
		}

		/// <summary>
		/// A line of text shown only while the bool property at visiblePath is true; its text is
		/// fixed, or bound to textPath
		/// </summary>
		Label CreateNotice(string text, string visiblePath, string textPath)
		{
			// Text stays null for bound notices until the binding on textPath supplies a value.
			var label = new Label { Text = text, Style = FindStyle("GreyLabelStyle"), FontSize = 14, Margin = new Thickness(0, 5) };
			if (textPath != null)
				label.SetBinding(Label.TextProperty, textPath);
			label.SetBinding(VisualElement.IsVisibleProperty, visiblePath);
			return label;
		}

		/// <summary>
		/// The style under key in this view's resources or the application's; null when none
		/// </summary>
		Style FindStyle(string key)
		{
			// When Application.Current is null, the null-conditional and the false fallback turn
			// the lookup into a miss, so the method returns null. A value under the key that is
			// not a Style also comes back as null.
			if (Resources.TryGetValue(key, out var value) || (Application.Current?.Resources.TryGetValue(key, out value) ?? false))
				return value as Style;
			return null;
		}

		/// <summary>
		/// The review template (CourseView.ReviewTemplate.cs) resolves its resources against the page
		/// </summary>
		private sealed partial class ReviewTemplate
		{
			internal CourseView root;
		}

		/// <summary>
		/// One image of a review's image strip
		/// </summary>
		private sealed class ReviewImageTemplate
		{
			internal CourseView root;

			internal object LoadDataTemplate()
			{
				// Each thumbnail is a fixed 45 by 45 square, cropped by AspectFill, with a right
				// margin that spaces the strip.
				var image = new Image { HeightRequest = 45, WidthRequest = 45, Aspect = Aspect.AspectFill, Margin = new Thickness(0, 0, 5, 0) };
				image.SetBinding(Image.SourceProperty, "ThumbnailUrl");
				return image;
			}
		}
	}
}
