/*
 * Empty screen that only exposes a fixed name and icon.
 */
using Caliburn.Micro;

namespace Valsano.ViewModels;

public class StoreViewModel : Screen
{
    public const string Name = "Store";
    public const string Icon = "shopping_cart_dark.png";

    public StoreViewModel()
    {

    }
}
