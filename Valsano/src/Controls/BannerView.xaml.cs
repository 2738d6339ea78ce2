/*
 * Shows a coloured banner with a message, an optional icon view and a tap action, each driven by a
 * bindable property. Property-changed callbacks push each new value straight into the named XAML
 * elements: Message into MessageLabel, Variant into the background and highlight colours, and Icon
 * into column 2 of BannerBackground. The constructor applies the variant colours once after
 * InitializeComponent, so the banner is coloured before any binding sets Variant. Tapping the
 * banner runs Command.
 */
namespace Valsano.Controls;

using Valsano.Models;
using System.Windows.Input;

public partial class BannerView : ContentView
{
	public static readonly BindableProperty MessageProperty =
		BindableProperty.Create(nameof(Message), typeof(string), typeof(BannerView), default(string), BindingMode.OneWay, null, MessageChanged);

	public static readonly BindableProperty VariantProperty =
		BindableProperty.Create(nameof(Variant), typeof(BannerViewVariant), typeof(BannerView), null, BindingMode.OneWay, null, VariantChanged);

	/// <summary>
	/// Each new Icon is added to BannerBackground in column 2; the previous icon is removed first,
	/// so changing Icon more than once replaces the view.
	/// </summary>
	public static readonly BindableProperty IconProperty =
		BindableProperty.Create(nameof(Icon), typeof(View), typeof(BannerView), default(View), BindingMode.OneWay, null, IconChanged);

	public static readonly BindableProperty CommandProperty =
		BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(BannerView));

	public BannerView()
	{
		InitializeComponent();

		// Must run after InitializeComponent, because SetVariant writes to BannerBackground and
		// Highlight. VariantChanged fires only when the value changes, so the default variant is
		// applied here.
		SetVariant();
	}

	#region "Properties"

	public string Message
	{
		get => (string)GetValue(MessageProperty);
		set => SetValue(MessageProperty, value);
	}

	private static void MessageChanged(BindableObject bindable, object oldValue, object newValue)
	{
		BannerView me = bindable as BannerView;
		// The property is read rather than newValue; inside the callback both hold the same value.
		me.MessageLabel.Text = me.Message;
	}

	public BannerViewVariant Variant
	{
		get => (BannerViewVariant)GetValue(VariantProperty);
		set => SetValue(VariantProperty, value);
	}

	private static void VariantChanged(BindableObject bindable, object oldValue, object newValue)
	{
		BannerView me = bindable as BannerView;
		me.SetVariant();
	}

	public View Icon
	{
		get => (View)GetValue(IconProperty);
		set => SetValue(IconProperty, value);
	}

	private static void IconChanged(BindableObject bindable, object oldValue, object newValue)
	{
		BannerView me = bindable as BannerView;
		// A null oldValue on the first set skips the removal.
		if (oldValue is View oldIcon)
			me.BannerBackground.Remove(oldIcon);
		// Setting Icon to null just empties the slot.
		if (me.Icon == null)
			return;
		Grid.SetColumn(me.Icon, 2);
		me.BannerBackground.Add(me.Icon);
	}

	public ICommand Command
	{
		get => (ICommand)GetValue(CommandProperty);
		set => SetValue(CommandProperty, value);
	}

	#endregion

	/// <summary>
	/// Each variant pairs a pale background with a stronger highlight colour. A value matching no
	/// case leaves the current colours as they are.
	/// </summary>
	private void SetVariant()
	{
		switch (Variant)
		{
			case BannerViewVariant.Info:
				BannerBackground.BackgroundColor = Color.FromArgb("#b5deff");
				Highlight.BackgroundColor = Color.FromArgb("#0079d9");
				break;

			case BannerViewVariant.Warning:
				BannerBackground.BackgroundColor = Color.FromArgb("#ffdab9");
				Highlight.BackgroundColor = Color.FromArgb("#ffa500");
				break;

			case BannerViewVariant.Danger:
				BannerBackground.BackgroundColor = Color.FromArgb("#f2dede");
				Highlight.BackgroundColor = Color.FromArgb("#ff0000");
				break;

			case BannerViewVariant.Success:
				BannerBackground.BackgroundColor = Color.FromArgb("#d3f1dd");
				Highlight.BackgroundColor = Color.FromArgb("#50c878");
				break;
		}
	}

	#region "Handlers"

	private void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
	{
		// Null is passed as the command parameter. With no Command bound, the tap does nothing.
		Command?.Execute(null);
	}

	#endregion
}
