/*
 * Hides the on-screen keyboard opened for SearchEntry, both when a button is clicked and when the
 * view unloads.
 */
using CommunityToolkit.Maui.Core.Platform;

namespace Valsano.Views;

public partial class FindChallengeOptionsView
{
    public FindChallengeOptionsView()
    {
        InitializeComponent();
    }

    private async void Button_Clicked(object sender, EventArgs e)
        => await SearchEntry.HideKeyboardAsync(CancellationToken.None);

    /// <summary>
    /// Also runs on unload, so the keyboard closes even when no button was clicked.
    /// </summary>
    private async void BottomSheetEx_Unloaded(object sender, EventArgs e)
        => await SearchEntry.HideKeyboardAsync(CancellationToken.None);
}
