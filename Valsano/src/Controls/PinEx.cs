/*
 * Map pin that runs a bindable command with a null parameter whenever its marker is clicked; with
 * no command bound, a click does nothing.
 */
using System.Windows.Input;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Maps;

namespace Valsano.Controls
{
    public class PinEx : Pin
    {
        public PinEx()
        {
            MarkerClicked += (s, e) =>
            {
                if (Command != null)
                    Command.Execute(null);
            };
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(PinEx), null);
    }
}
