/*
 * Contract for showing a bottom sheet chosen by its view model type.
 */
using Valsano.ViewModels;

namespace Valsano.Framework;

public interface IBottomSheetService
{
    BottomSheetViewModel Show<T>() where T : BottomSheetViewModel;
}
