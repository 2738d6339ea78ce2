/*
 * Extends the library's bottom sheet so it can be opened and closed through a bindable IsOpen flag
 * and can report dismissal through a bound command. A change to IsOpen calls ShowAsync or
 * DismissAsync. The Dismissed event, wired in the constructor, forwards its DismissOrigin to
 * DismissedCommand.
 */
namespace Valsano.Controls;
using System.Windows.Input;
using The49.Maui.BottomSheet;

public class BottomSheetEx : BottomSheet
{
    public static readonly BindableProperty IsOpenProperty =
        BindableProperty.Create("IsOpen", typeof(bool), typeof(BottomSheetEx), null, BindingMode.OneWay, null, OnChanged);

    public bool IsOpen
    {
        get => (bool)GetValue(IsOpenProperty);
        set => SetValue(IsOpenProperty, value);
    }

    private static void OnChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is BottomSheetEx me && oldValue is bool oldFlag && newValue is bool newFlag)
        {
            // Only a real flip acts: true to false dismisses the sheet, and false to true shows
            // it.
            if (oldFlag != newFlag)
            {
                try
                {
                    if (oldFlag)
                    {
                        me?.DismissAsync(true);
                    }
                    else
                    {
                        me?.ShowAsync(true);
                    }
                }
                catch
                {

                }
            }
        }
    }


    public static readonly BindableProperty DismissedCommandProperty =
        BindableProperty.Create(nameof(DismissedCommand), typeof(ICommand), typeof(BottomSheetEx));

    public ICommand DismissedCommand
    {
        get => (ICommand)GetValue(DismissedCommandProperty);
        set => SetValue(DismissedCommandProperty, value);
    }

    public BottomSheetEx()
	{
        Dismissed += BottomSheetEx_Dismissed;
	}

    private void BottomSheetEx_Dismissed(object sender, DismissOrigin e)
    {
        // The origin becomes the command parameter, so the bound command can tell how the sheet
        // was closed.
        DismissedCommand?.Execute(e);
    }
}
