/*
 * A two-tab header control with left and right labels from the XAML and a thin bar that sits under
 * the selected tab. Tapping the unselected label sets SelectedIndex to 0 or 1, then repaints both
 * labels, moves the bar and updates the screen-reader descriptions. After that it runs Command
 * with a null parameter. Changing either colour property also repaints through ColourChanged.
 */
using System.Windows.Input;

namespace Valsano.Controls;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class Tabs : ContentView
{
	public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create("SelectedIndex", typeof(int), typeof(Tabs));

	public static readonly BindableProperty CommandProperty = BindableProperty.Create("Command", typeof(ICommand), typeof(Tabs));

	public static readonly BindableProperty SelectedColourProperty = BindableProperty.Create("SelectedColour", typeof(Color), typeof(Tabs), propertyChanged: ColourChanged);

	public static readonly BindableProperty UnselectedColourProperty = BindableProperty.Create("UnselectedColour", typeof(Color), typeof(Tabs), propertyChanged: ColourChanged);

	private readonly BoxView _activityIndicator;

	/// <summary>
	/// This property has no change callback, so setting it from a binding does not recolour the
	/// tabs until a tap or a colour change happens.
	/// </summary>
	public int SelectedIndex
	{
		get
		{
			return (int)GetValue(SelectedIndexProperty);
		}
		set
		{
			SetValue(SelectedIndexProperty, value);
		}
	}

	public ICommand Command
	{
		get
		{
			return (ICommand)GetValue(CommandProperty);
		}
		set
		{
			SetValue(CommandProperty, value);
		}
	}

	public Color SelectedColour
	{
		get
		{
			return (Color)GetValue(SelectedColourProperty);
		}
		set
		{
			SetValue(SelectedColourProperty, value);
		}
	}

	public Color UnselectedColour
	{
		get
		{
			return (Color)GetValue(UnselectedColourProperty);
		}
		set
		{
			SetValue(UnselectedColourProperty, value);
		}
	}

	/// <summary>
	/// Both colour properties share this callback, so changing either one repaints the whole
	/// control.
	/// </summary>
	private static void ColourChanged(BindableObject bindable, object oldValue, object newValue)
    {
		(bindable as Tabs).SetTabColours();
    }

	public string LeftText
	{
		get
		{
			return LeftLabel.Text;
		}
		set
		{
			LeftLabel.Text = value;
		}
	}

	public string RightText
	{
		get
		{
			return RightLabel.Text;
		}
		set
		{
			RightLabel.Text = value;
		}
	}

	public Tabs()
	{
		// The bar is built in code, 30 wide and 2 high, and pinned to the bottom centre of its
		// grid cell.
		_activityIndicator = new BoxView
		{
			HeightRequest = 2,
			WidthRequest = 30,
			VerticalOptions = LayoutOptions.End,
			HorizontalOptions = LayoutOptions.Center,
		};

		InitializeComponent();
		// This must come after InitializeComponent, because TabContainer exists only once the XAML
		// has loaded. The bar keeps the default column 0 until SetTabColours moves it.
		TabContainer.Add(_activityIndicator);
	}

	private void SetTabColours()
    {
		// Any index other than 0 counts as the right tab. For example, SelectedIndex 1 gives the
		// left label UnselectedColour and the right label SelectedColour.
		LeftLabel.TextColor = SelectedIndex == 0 ? SelectedColour : UnselectedColour;
		RightLabel.TextColor = SelectedIndex == 0 ? UnselectedColour : SelectedColour;
		_activityIndicator.BackgroundColor = SelectedColour;
		Grid.SetColumn(_activityIndicator, SelectedIndex);
		// Screen readers hear "Selected" on the active label, and the other label's description is
		// cleared.
		SemanticProperties.SetDescription(LeftLabel, SelectedIndex == 0 ? "Selected" : string.Empty);
		SemanticProperties.SetDescription(RightLabel, SelectedIndex == 0 ? string.Empty : "Selected");
	}

    private void LeftLabel_Tapped(object sender, EventArgs e)
	{
		// Tapping the tab that is already selected does nothing, so Command runs only when the
		// selection actually changes.
		if (SelectedIndex == 0)
			return;

		SelectedIndex = 0;
		SetTabColours();
		Command?.Execute(null);
	}

	private void RightLabel_Tapped(object sender, EventArgs e)
	{
		if (SelectedIndex == 1)
			return;

		SelectedIndex = 1;
		SetTabColours();
		Command?.Execute(null);
	}
}
