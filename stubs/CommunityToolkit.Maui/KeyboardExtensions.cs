// Stand-in for the CommunityToolkit.Maui package, which no registry serves.
// There is no soft keyboard on this build, so hiding it does nothing and reports that nothing was hidden.
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Maui;

namespace CommunityToolkit.Maui.Core.Platform
{
    public static class KeyboardExtensions
    {
        public static Task<bool> HideKeyboardAsync(this ITextInput targetView, CancellationToken token) => Task.FromResult(false);
    }
}
