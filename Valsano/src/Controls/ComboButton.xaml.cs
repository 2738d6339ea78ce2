/*
 * Exposes two bindable string properties, Text and Hint, and re-raises a button click from the
 * Button_Clicked handler as the control's own Clicked event.
 */
namespace Valsano.Controls;

public partial class ComboButton : ContentView
{
    public static readonly BindableProperty TextProperty = BindableProperty.Create(
        nameof(Text), typeof(string), typeof(ComboButton), default(string));
    public static readonly BindableProperty HintProperty = BindableProperty.Create(
        nameof(Hint), typeof(string), typeof(ComboButton), default(string));

    public string Text {
        get => (string)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    public string Hint {
        get => (string)GetValue(HintProperty);
        set => SetValue(HintProperty, value);
    }

    public event EventHandler Clicked;

    public ComboButton()
    {
        InitializeComponent();
    }

    private void Button_Clicked(object sender, EventArgs e)
    {
        // The sender is replaced with this control, so subscribers get the ComboButton rather than
        // the original sender; with no subscribers the call is skipped.
        Clicked?.Invoke(this, e);
    }
}
