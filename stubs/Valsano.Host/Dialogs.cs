// The phone's stand-in: alerts, action sheets and prompts the app shows. Each waits for the host
// to print it and to answer it with the next input line.
using System.Linq.Expressions;
using System.Reflection;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;

namespace Valsano.Host;

public static class Dialogs
{
    /// <summary>
    /// The dialog on screen: what to print, and how an input line answers it.
    /// </summary>
    public static (string Text, Action<string> Answer)? Open { get; private set; }

    /// <summary>
    /// Hands the window's alert manager a subscription that raises the dialogs here, as a
    /// platform's does when the window gets its handler.
    /// </summary>
    public static void Install(Window window)
    {
        var controls = typeof(Page).Assembly;
        var subscriptionInterface = controls.GetType("Microsoft.Maui.Controls.Platform.AlertManager+IAlertManagerSubscription")
                                    ?? controls.GetType("Microsoft.Maui.Controls.Platform.IAlertManagerSubscription");
        var fallback = Expression.Lambda(typeof(Func<>).MakeGenericType(subscriptionInterface), Expression.Constant(null, subscriptionInterface)).Compile();
        var subscription = Activator.CreateInstance(
            controls.GetType("Microsoft.Maui.Controls.Platform.DelegateAlertSubscription"),
            BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null,
            new object[] { (Func<Page, AlertArguments, Task<bool>>)Alert, (Func<Page, ActionSheetArguments, Task<string>>)ActionSheet, (Func<Page, PromptArguments, Task<string>>)Prompt, fallback }, null);

        var alertManager = typeof(Window).GetProperty("AlertManager", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(window);
        alertManager!.GetType().GetField("_subscription", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(alertManager, subscription);
        OnScreen(window.Page);
    }

    /// <summary>
    /// A page holds its dialogs back until it is on a platform's screen; the host's screen is one.
    /// </summary>
    public static void OnScreen(Page page)
    {
        typeof(VisualElement).GetProperty("IsPlatformEnabled", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)!.SetValue(page, true);
    }

    private static Task<bool> Alert(Page page, AlertArguments arguments)
    {
        var answer = new TaskCompletionSource<bool>();
        var buttons = new[] { arguments.Accept, arguments.Cancel }.Where(x => !string.IsNullOrEmpty(x));
        Show($"[alert] {arguments.Title}\n  {arguments.Message}\n  buttons: {string.Join(" | ", buttons)}",
            line => answer.SetResult(arguments.Accept != null && string.Equals(line, arguments.Accept, StringComparison.OrdinalIgnoreCase)));
        return answer.Task;
    }

    private static Task<string> ActionSheet(Page page, ActionSheetArguments arguments)
    {
        var answer = new TaskCompletionSource<string>();
        var choices = arguments.Buttons.Concat(new[] { arguments.Destruction, arguments.Cancel }).Where(x => !string.IsNullOrEmpty(x)).ToList();
        Show($"[choose] {arguments.Title}\n" + string.Join("\n", choices.Select(x => $"  - {x}")),
            line => answer.SetResult(choices.FirstOrDefault(x => string.Equals(x, line, StringComparison.OrdinalIgnoreCase)) ?? arguments.Cancel));
        return answer.Task;
    }

    private static Task<string> Prompt(Page page, PromptArguments arguments)
    {
        var answer = new TaskCompletionSource<string>();
        Show($"[prompt] {arguments.Title}\n  {arguments.Message}\n  ({arguments.Placeholder}) buttons: {arguments.Accept} | {arguments.Cancel}",
            line => answer.SetResult(string.Equals(line, arguments.Cancel, StringComparison.OrdinalIgnoreCase) ? null : line));
        return answer.Task;
    }

    private static void Show(string text, Action<string> answer)
    {
        Open = (text, line =>
        {
            Open = null;
            answer(line);
        });
    }
}
