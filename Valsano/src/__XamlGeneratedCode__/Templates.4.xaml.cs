/*
 * Builds the visual for one Valsano.Common.Event row inside a ResourceDictionary type,
 * __Type682CA0D1527B921A. LoadEventTemplate creates and nests the controls and wires the bindings.
 * Each named style is fetched once through FindTemplateResource, which looks in this dictionary
 * first and then in the application's resources. Tapping anywhere on the row runs a command taken
 * from an ancestor linked to FriendsViewModel, and the tapped Event is passed as that command's
 * parameter.
 */
namespace __XamlGeneratedCode__ {
	public partial class __Type682CA0D1527B921A : global::Microsoft.Maui.Controls.ResourceDictionary {
		/// <summary>
		/// Builds one friends-list entry for an Valsano.Common.Event: an Auto-width column holding a
		/// styled vertical line, then a Star-width column stacking the name row above a
		/// three-column row of location, role and event number. Returns the root Grid.
		/// </summary>
		private object LoadEventTemplate() {
			// The recognizer is added to the root Grid further down, so a tap anywhere on the row
			// fires it, not just a tap on one label.
			var _ = new global::Microsoft.Maui.Controls.TapGestureRecognizer(){};
			// The relative source looks upward for an ancestor tied to FriendsViewModel, so the
			// command comes from the page's view model rather than from the Event item, which is
			// the row's own binding context.
			var relativeSource = ((global::Microsoft.Maui.Controls.Xaml.IMarkupExtension<global::Microsoft.Maui.Controls.RelativeBindingSource>)new global::Microsoft.Maui.Controls.Xaml.RelativeSourceExtension{AncestorType = typeof(global::Valsano.ViewModels.FriendsViewModel)}).ProvideValue(null);
			_.SetBinding(global::Microsoft.Maui.Controls.TapGestureRecognizer.CommandProperty, new global::Microsoft.Maui.Controls.Binding("ResultSelectedCommand", source: relativeSource));
			// The getter returns the bound object itself, so the tapped Event becomes the command
			// parameter. With no setter and no property paths, this binding never writes back and
			// does not listen for changes.
			_.SetBinding(global::Microsoft.Maui.Controls.TapGestureRecognizer.CommandParameterProperty, new global::Microsoft.Maui.Controls.Internals.TypedBinding<global::Valsano.Common.Event, global::Valsano.Common.Event>((global::Valsano.Common.Event obj) => {return (obj, true);}, null, null));
			var _1 = new global::Microsoft.Maui.Controls.Grid(){};
			_1.GestureRecognizers.Add(_);
			_1.ColumnDefinitions.Add(new global::Microsoft.Maui.Controls.ColumnDefinition(){Width = global::Microsoft.Maui.GridLength.Auto});
			_1.ColumnDefinitions.Add(new global::Microsoft.Maui.Controls.ColumnDefinition(){Width = global::Microsoft.Maui.GridLength.Star});
			var _2 = new global::Microsoft.Maui.Controls.BoxView(){};
			_2.SetValue(global::Microsoft.Maui.Controls.Grid.ColumnProperty, 0);
			// Styles are fixed when the row is built, not tracked afterwards, so a later change to
			// a resource does not restyle rows that already exist. If the key is not found, null
			// is set and the BoxView keeps no style.
			_2.SetValue(global::Microsoft.Maui.Controls.VisualElement.StyleProperty, FindTemplateResource("VerticalLineStyle"));
			_1.Children.Add(_2);
			var _3 = new global::Microsoft.Maui.Controls.VerticalStackLayout(){};
			_3.SetValue(global::Microsoft.Maui.Controls.Grid.ColumnProperty, 1);
			// Thickness order is left, top, right, bottom: 10 to the left to separate the text
			// from the vertical line, 5 above and below, and none on the right.
			_3.SetValue(global::Microsoft.Maui.Controls.Layout.PaddingProperty, new global::Microsoft.Maui.Thickness(10, 5, 0, 5));
			var _5 = new global::Microsoft.Maui.Controls.HorizontalStackLayout(){};
			var _4 = new global::Microsoft.Maui.Controls.Label(){};
			// The getter returns the name paired with true to mark it as a usable value. The
			// setter allows writing back, and the "AthleteName" path entry lets the label refresh
			// when the Event raises a change for that property.
			_4.SetBinding(global::Microsoft.Maui.Controls.Label.TextProperty, new global::Microsoft.Maui.Controls.Internals.TypedBinding<global::Valsano.Common.Event, string>((global::Valsano.Common.Event obj) => {return (obj.AthleteName, true);}, (global::Valsano.Common.Event obj, string value) => {obj.AthleteName = value;}, new global::System.Tuple<global::System.Func<global::Valsano.Common.Event, object>, string>[]{
		new global::System.Tuple<global::System.Func<global::Valsano.Common.Event, object>, string>( (global::Valsano.Common.Event obj) => obj.AthleteName, "AthleteName")}));
			// The explicit font size, weight and alignment below are set directly on this label,
			// so they take precedence over the same properties in BlackLabelStyle.
			_4.SetValue(global::Microsoft.Maui.Controls.VisualElement.StyleProperty, FindTemplateResource("BlackLabelStyle"));
			_4.SetValue(global::Microsoft.Maui.Controls.Label.FontSizeProperty, 12d);
			_4.SetValue(global::Microsoft.Maui.Controls.Label.FontAttributesProperty, global::Microsoft.Maui.Controls.FontAttributes.Bold);
			_4.SetValue(global::Microsoft.Maui.Controls.Label.VerticalTextAlignmentProperty, global::Microsoft.Maui.TextAlignment.Center);
			_5.Children.Add(_4);
			var _6 = new global::Microsoft.Maui.Controls.Image(){};
			_6.SetValue(global::Microsoft.Maui.Controls.Image.SourceProperty, global::Microsoft.Maui.Controls.ImageSource.FromFile("supporter_small.png"));
			// The badge image is shown only while AtheletIsSupporter is true. Because it sits in
			// the same horizontal stack as the name label, it appears directly after the name.
			_6.SetBinding(global::Microsoft.Maui.Controls.VisualElement.IsVisibleProperty, new global::Microsoft.Maui.Controls.Internals.TypedBinding<global::Valsano.Common.Event, bool>((global::Valsano.Common.Event obj) => {return (obj.AtheletIsSupporter, true);}, (global::Valsano.Common.Event obj, bool value) => {obj.AtheletIsSupporter = value;}, new global::System.Tuple<global::System.Func<global::Valsano.Common.Event, object>, string>[]{
		new global::System.Tuple<global::System.Func<global::Valsano.Common.Event, object>, string>( (global::Valsano.Common.Event obj) => obj.AtheletIsSupporter, "AtheletIsSupporter")}));
			// Only the height is requested, so the image's width follows from its aspect ratio
			// once it is scaled to 15 units tall.
			_6.SetValue(global::Microsoft.Maui.Controls.VisualElement.HeightRequestProperty, 15d);
			_5.Children.Add(_6);
			_3.Children.Add(_5);
			_1.Children.Add(_3);
			// This grid is added to the vertical stack in column 1 of the root, not to the root
			// itself, so the three facts sit under the name row and to the right of the line.
			var _7 = new global::Microsoft.Maui.Controls.Grid(){};
			// Three Star columns share the width equally. For example, 300 units of width gives
			// each of location, role and event number a 100-unit column, whatever the text length.
			_7.ColumnDefinitions.Add(new global::Microsoft.Maui.Controls.ColumnDefinition(){Width = global::Microsoft.Maui.GridLength.Star});
			_7.ColumnDefinitions.Add(new global::Microsoft.Maui.Controls.ColumnDefinition(){Width = global::Microsoft.Maui.GridLength.Star});
			_7.ColumnDefinitions.Add(new global::Microsoft.Maui.Controls.ColumnDefinition(){Width = global::Microsoft.Maui.GridLength.Star});
			var _8 = new global::Microsoft.Maui.Controls.VerticalStackLayout(){};
			_8.SetValue(global::Microsoft.Maui.Controls.Grid.ColumnProperty, 0);
			var _9 = new global::Microsoft.Maui.Controls.Label(){};
			// Each fact column pairs a fixed grey caption at size 10 with a bound black value at
			// size 16, both centred so caption and value line up.
			_9.SetValue(global::Microsoft.Maui.Controls.Label.TextProperty, "Location");
			_9.SetValue(global::Microsoft.Maui.Controls.VisualElement.StyleProperty, FindTemplateResource("GreyLabelStyle"));
			_9.SetValue(global::Microsoft.Maui.Controls.Label.FontSizeProperty, 10d);
			_9.SetValue(global::Microsoft.Maui.Controls.Label.HorizontalTextAlignmentProperty, global::Microsoft.Maui.TextAlignment.Center);
			_8.Children.Add(_9);
			var _10 = new global::Microsoft.Maui.Controls.Label(){};
			_10.SetBinding(global::Microsoft.Maui.Controls.Label.TextProperty, new global::Microsoft.Maui.Controls.Internals.TypedBinding<global::Valsano.Common.Event, string>((global::Valsano.Common.Event obj) => {return (obj.Location, true);}, (global::Valsano.Common.Event obj, string value) => {obj.Location = value;}, new global::System.Tuple<global::System.Func<global::Valsano.Common.Event, object>, string>[]{
		new global::System.Tuple<global::System.Func<global::Valsano.Common.Event, object>, string>( (global::Valsano.Common.Event obj) => obj.Location, "Location")}));
			_10.SetValue(global::Microsoft.Maui.Controls.VisualElement.StyleProperty, FindTemplateResource("BlackLabelStyle"));
			_10.SetValue(global::Microsoft.Maui.Controls.Label.FontSizeProperty, 16d);
			_10.SetValue(global::Microsoft.Maui.Controls.Label.HorizontalTextAlignmentProperty, global::Microsoft.Maui.TextAlignment.Center);
			_8.Children.Add(_10);
			_7.Children.Add(_8);
			var _11 = new global::Microsoft.Maui.Controls.VerticalStackLayout(){};
			_11.SetValue(global::Microsoft.Maui.Controls.Grid.ColumnProperty, 1);
			var _12 = new global::Microsoft.Maui.Controls.Label(){};
			_12.SetValue(global::Microsoft.Maui.Controls.Label.TextProperty, "Role");
			_12.SetValue(global::Microsoft.Maui.Controls.VisualElement.StyleProperty, FindTemplateResource("GreyLabelStyle"));
			_12.SetValue(global::Microsoft.Maui.Controls.Label.FontSizeProperty, 10d);
			_12.SetValue(global::Microsoft.Maui.Controls.Label.HorizontalTextAlignmentProperty, global::Microsoft.Maui.TextAlignment.Center);
			_11.Children.Add(_12);
			var _13 = new global::Microsoft.Maui.Controls.Label(){};
			_13.SetBinding(global::Microsoft.Maui.Controls.Label.TextProperty, new global::Microsoft.Maui.Controls.Internals.TypedBinding<global::Valsano.Common.Event, string>((global::Valsano.Common.Event obj) => {return (obj.Role, true);}, (global::Valsano.Common.Event obj, string value) => {obj.Role = value;}, new global::System.Tuple<global::System.Func<global::Valsano.Common.Event, object>, string>[]{
		new global::System.Tuple<global::System.Func<global::Valsano.Common.Event, object>, string>( (global::Valsano.Common.Event obj) => obj.Role, "Role")}));
			_13.SetValue(global::Microsoft.Maui.Controls.VisualElement.StyleProperty, FindTemplateResource("BlackLabelStyle"));
			_13.SetValue(global::Microsoft.Maui.Controls.Label.FontSizeProperty, 16d);
			_13.SetValue(global::Microsoft.Maui.Controls.Label.HorizontalTextAlignmentProperty, global::Microsoft.Maui.TextAlignment.Center);
			_11.Children.Add(_13);
			_7.Children.Add(_11);
			var _14 = new global::Microsoft.Maui.Controls.VerticalStackLayout(){};
			_14.SetValue(global::Microsoft.Maui.Controls.Grid.ColumnProperty, 2);
			var _15 = new global::Microsoft.Maui.Controls.Label(){};
			_15.SetValue(global::Microsoft.Maui.Controls.Label.TextProperty, "Event Number");
			_15.SetValue(global::Microsoft.Maui.Controls.VisualElement.StyleProperty, FindTemplateResource("GreyLabelStyle"));
			_15.SetValue(global::Microsoft.Maui.Controls.Label.FontSizeProperty, 10d);
			_15.SetValue(global::Microsoft.Maui.Controls.Label.HorizontalTextAlignmentProperty, global::Microsoft.Maui.TextAlignment.Center);
			_14.Children.Add(_15);
			var _16 = new global::Microsoft.Maui.Controls.Label(){};
			// RunNumber is an int bound to the string Text property, so the binding converts it
			// for display; a value of 7 shows as "7".
			_16.SetBinding(global::Microsoft.Maui.Controls.Label.TextProperty, new global::Microsoft.Maui.Controls.Internals.TypedBinding<global::Valsano.Common.Event, int>((global::Valsano.Common.Event obj) => {return (obj.RunNumber, true);}, (global::Valsano.Common.Event obj, int value) => {obj.RunNumber = value;}, new global::System.Tuple<global::System.Func<global::Valsano.Common.Event, object>, string>[]{
		new global::System.Tuple<global::System.Func<global::Valsano.Common.Event, object>, string>( (global::Valsano.Common.Event obj) => obj.RunNumber, "RunNumber")}));
			_16.SetValue(global::Microsoft.Maui.Controls.VisualElement.StyleProperty, FindTemplateResource("BlackLabelStyle"));
			_16.SetValue(global::Microsoft.Maui.Controls.Label.FontSizeProperty, 16d);
			_16.SetValue(global::Microsoft.Maui.Controls.Label.HorizontalTextAlignmentProperty, global::Microsoft.Maui.TextAlignment.Center);
			_14.Children.Add(_16);
			_7.Children.Add(_14);
			// Children of a vertical stack are laid out in the order they are added, so adding
			// this grid after the name row places it below that row.
			_3.Children.Add(_7);
			// Only the root Grid is returned. Every other control here is reachable only through
			// its children, so each call produces an independent row.
			return _1;
		}

		/// <summary>
		/// Looks up a resource by key, first in this dictionary and then in the application's
		/// resources, so a key defined here shadows an application-level key with the same name. It
		/// returns null when neither place has the key.
		/// </summary>
		private object FindTemplateResource(string key) {
			if (TryGetValue(key, out var value))
				return value;
			// Application.Current can be null when no application is running; the check below then
			// skips the application lookup and the method returns null.
			var application = global::Microsoft.Maui.Controls.Application.Current;
			if (application != null && application.Resources.TryGetValue(key, out value))
				return value;
			return null;
		}
	}
}
