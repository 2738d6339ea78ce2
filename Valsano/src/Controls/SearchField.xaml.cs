/*
 * Wraps an entry and a close button in a reusable search view, with the text, placeholder, command
 * and close-button rule exposed as bindable properties. Changes to Text or ShowCloseWhenEmpty both
 * run OnChanged, which recomputes whether the close button shows. Clicking that button runs the
 * bound command. Keyboard is a plain property forwarded straight to the entry.
 */
using System.Windows.Input;

namespace Valsano.Controls;

public partial class SearchField : ContentView
{
    /// <summary>
    /// Two-way by default, so typing into the entry flows back to the bound source and re-runs
    /// OnChanged.
    /// </summary>
    public static readonly BindableProperty TextProperty =
        BindableProperty.Create(nameof(Text), typeof(string), typeof(SearchField), null, BindingMode.TwoWay,
            propertyChanged: OnChanged);

    public static readonly BindableProperty PlaceholderProperty =
        BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(SearchField), null, BindingMode.TwoWay);

    public static readonly BindableProperty CommandProperty =
        BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(SearchField), null, BindingMode.OneWay);

    public static readonly BindableProperty ShowCloseWhenEmptyProperty =
        BindableProperty.Create(nameof(ShowCloseWhenEmpty), typeof(bool), typeof(SearchField), true, BindingMode.OneWay, propertyChanged: OnChanged);

    private Keyboard _keyboard;

    public SearchField()
    {
        InitializeComponent();
        // Keyboard is not bindable, so its value is pushed to the entry directly, here and in the
        // setter.
        SearchEntry.Keyboard = Keyboard;
    }

    public Keyboard Keyboard
    {
        get => _keyboard;
        set
        {
            _keyboard = value;
            // The null check covers any call made while the entry does not yet exist.
            if (SearchEntry != null)
            {
                SearchEntry.Keyboard = value;
            }
        }
    }

    public string Text
    {
        get => (string)GetValue(TextProperty); 
        set => SetValue(TextProperty, value);
    }

    public string Placeholder
    {
        get => (string)GetValue(PlaceholderProperty);
        set => SetValue(PlaceholderProperty, value);
    }

    public ICommand Command
    {
        get => (ICommand)GetValue(CommandProperty);
        set => SetValue(CommandProperty, value);
    }

    public bool ShowCloseWhenEmpty
    {
        get => (bool)GetValue(ShowCloseWhenEmptyProperty);
        set => SetValue(ShowCloseWhenEmptyProperty, value);
    }

    private static void OnChanged(BindableObject bindable, object soldValue, object newValue)
    {
        var view = bindable as SearchField;
        // With ShowCloseWhenEmpty false, null Text gives a lifted comparison of false and "" gives
        // 0 > 0, so the button hides; "a" shows it.
        view.CloseButton.IsVisible = view.ShowCloseWhenEmpty || view.Text?.Length > 0;
    }
    
    private void CloseButtonClicked(object sender, EventArgs e)
    {
        // The command gets a null parameter, and Text is left unchanged here, so any clearing is
        // up to the command.
        Command?.Execute(null);
    }

    protected override void OnPropertyChanged(string propertyName = null)
    {
        // The property name is matched as a plain string, and the entry is focused each time the
        // view becomes visible.
        if (propertyName == "IsVisible" && IsVisible)
        {
            // Android Xamarin.Forms issue https://bugzilla.xamarin.com/show_bug.cgi?id=48240
            SearchEntry.Focus();
        }
        base.OnPropertyChanged(propertyName);
    }
}
