/*
 * Builds in code the visual tree for one club member's result. Each row has a styled vertical line
 * on the left and, to its right, the member's name above three equal-width captioned stats.
 * LoadDataTemplate assembles the layout and calls CreateStat once for each stat. Displayed text
 * comes from bindings against the inherited BindingContext, and styles come from dynamic resources
 * looked up by key.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Valsano.Common;

namespace Valsano.Views;

public partial class ClubsView : Microsoft.Maui.Controls.ContentPage
{
	private sealed class ClubMemberResultTemplate
	{
		internal object LoadDataTemplate()
		{
			var root = new VerticalStackLayout
			{
				Padding = new Thickness(0, 10, 0, 0)
			};

			var rowGrid = new Grid
			{
				ColumnDefinitions =
				{
					new ColumnDefinition(GridLength.Auto),
					new ColumnDefinition(GridLength.Star)
				}
			};

			// Column 0 is Auto, so the line's width comes entirely from whatever VerticalLineStyle
			// sets.
			var line = new BoxView();
			// A dynamic resource is looked up by key at runtime and reapplied if that resource
			// changes.
			line.SetDynamicResource(VisualElement.StyleProperty, "VerticalLineStyle");
			rowGrid.Add(line, 0);

			var details = new VerticalStackLayout
			{
				Padding = new Thickness(10, 5, 0, 5)
			};

			var nameLabel = new Label
			{
				FontSize = 12,
				FontAttributes = FontAttributes.Bold,
				VerticalTextAlignment = TextAlignment.Center
			};
			nameLabel.SetDynamicResource(VisualElement.StyleProperty, "BlackLabelStyle");
			// No binding source is given, so the path resolves against the result item inherited
			// as BindingContext.
			nameLabel.SetBinding(Label.TextProperty, nameof(ValsanoClubMemberResult.Name));
			details.Children.Add(nameLabel);

			var statsGrid = new Grid
			{
				RowDefinitions =
				{
					new RowDefinition(GridLength.Auto)
				},
				ColumnDefinitions =
				{
					new ColumnDefinition(GridLength.Star),
					new ColumnDefinition(GridLength.Star),
					new ColumnDefinition(GridLength.Star)
				}
			};

			// Three Star columns split the width into thirds; the arguments are column, then row.
			statsGrid.Add(CreateStat("Time", nameof(ValsanoClubMemberResult.FormattedTime)), 0, 0);
			statsGrid.Add(CreateStat("Position", nameof(ValsanoClubMemberResult.Position)), 1, 0);
			statsGrid.Add(CreateStat("Gender Position", nameof(ValsanoClubMemberResult.FormattedGenderPosition)), 2, 0);

			details.Children.Add(statsGrid);
			rowGrid.Add(details, 1);
			root.Children.Add(rowGrid);
			return root;
		}

		/// <summary>
		/// The caption is fixed text, while the value label is bound to the given property path on
		/// the item.
		/// </summary>
		private static VerticalStackLayout CreateStat(string caption, string path)
		{
			var stat = new VerticalStackLayout();

			var captionLabel = new Label
			{
				Text = caption,
				FontSize = 10,
				HorizontalTextAlignment = TextAlignment.Center
			};
			captionLabel.SetDynamicResource(VisualElement.StyleProperty, "GreyLabelStyle");
			stat.Children.Add(captionLabel);

			var valueLabel = new Label
			{
				FontSize = 16,
				HorizontalTextAlignment = TextAlignment.Center
			};
			valueLabel.SetDynamicResource(VisualElement.StyleProperty, "BlackLabelStyle");
			valueLabel.SetBinding(Label.TextProperty, path);
			stat.Children.Add(valueLabel);

			return stat;
		}
	}
}
