// The phone's stand-in: starts the app, prints the screen on top after each command, and reads
// commands from standard input, one a line: tap TEXT, type FIELD TEXT, back, menu, show, wait, refresh,
// quit.
// Settings: VALSANO_HOST_DATA (the data folder), VALSANO_HOST_POSITION ("latitude,longitude").
using System.Globalization;
using Caliburn.Micro;
using CommunityToolkit.Maui.Alerts;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices.Sensors;
using The49.Maui.BottomSheet;
using Valsano.Host;

var mainThread = UiThread.Install();
var dataFolder = Environment.GetEnvironmentVariable("VALSANO_HOST_DATA") ?? Path.Combine(Directory.GetCurrentDirectory(), "host-data");
var position = (Environment.GetEnvironmentVariable("VALSANO_HOST_POSITION") ?? "51.41,-0.34").Split(',').Select(x => double.Parse(x, CultureInfo.InvariantCulture)).ToArray();

Snackbar.Shown += (_, snackbar) => DeviceServices.Opened.Enqueue($"toast {snackbar.Text}");
Caliburn.Micro.Maui.MessageBinder.ReportError = ex => Console.WriteLine($"[error] {ex.GetBaseException().GetType().Name}: {ex.GetBaseException().Message}");

var window = Phone.Start(dataFolder, Path.Combine(AppContext.BaseDirectory, "Raw"), new Location(position[0], position[1]));
Dialogs.Install(window);

var screen = Settle(TimeSpan.FromSeconds(10));
string line;
while ((line = Console.ReadLine()) != null)
{
    line = line.Trim();
    if (line.Length == 0)
    {
        continue;
    }

    Console.WriteLine($"> {line}");
    if (Dialogs.Open is { } dialog)
    {
        dialog.Answer(line);
        screen = Settle(TimeSpan.FromSeconds(10));
        continue;
    }

    var command = line.Split(' ', 2);
    var argument = command.Length > 1 ? command[1].Trim() : string.Empty;
    switch (command[0].ToLowerInvariant())
    {
        case "quit":
            return;
        case "show":
            break;
        case "wait":
            screen = Settle(TimeSpan.FromSeconds(30), TimeSpan.FromSeconds(2));
            continue;
        case "menu":
            if (window.Page is FlyoutPage flyout)
            {
                flyout.IsPresented = true;
            }
            break;
        case "back":
            Back();
            break;
        case "tap":
            var target = screen.Find(argument);
            if (target == null)
            {
                Console.WriteLine($"[not on screen] {argument}");
                continue;
            }

            await target.Tap();
            break;
        case "type":
            Type(argument);
            break;
        case "refresh":
            // Pulls the screen down, as a finger does: each RefreshView on it runs its command.
            foreach (var refreshView in Display.TopPage(window).GetVisualTreeDescendants().OfType<RefreshView>().Where(x => x.IsVisible))
            {
                refreshView.IsRefreshing = true;
            }
            break;
        default:
            Console.WriteLine("[commands] tap TEXT | type FIELD TEXT | back | menu | show | wait | refresh | quit");
            continue;
    }

    screen = Settle(TimeSpan.FromSeconds(10));
}

/// Runs the app's pending work until it goes quiet, then prints the screen, what the app opened,
/// and any dialog waiting for an answer.
Display Settle(TimeSpan limit, TimeSpan? quiet = null)
{
    mainThread.RunUntilQuiet(quiet ?? TimeSpan.FromMilliseconds(400), limit, () => Dialogs.Open != null);
    var drawn = Display.Draw(window);
    Console.Write(drawn.Text);
    while (DeviceServices.Opened.TryDequeue(out var opened))
    {
        Console.WriteLine($"[{opened}]");
    }

    if (Dialogs.Open is { } open)
    {
        Console.WriteLine(open.Text);
    }

    return drawn;
}

// Not awaited: going back may wait for work that the UI thread runs once the host pumps it; an
// error is raised on the UI thread, which reports it.
async void Back()
{
    if (BottomSheet.Current is { } sheet)
    {
        sheet.Cancel();
    }
    else if (window.Page is FlyoutPage { IsPresented: true } flyout)
    {
        flyout.IsPresented = false;
    }
    else if (window.Navigation.ModalStack.Count > 0)
    {
        await window.Navigation.PopModalAsync();
    }
    else
    {
        await Valsano.App.Container.GetInstance<Caliburn.Micro.Maui.INavigationService>().GoBackAsync();
    }
}

/// "type FIELD TEXT" fills the entry that FIELD names (its placeholder, or the start of it), on the
/// open sheet or else the page, then completes it.
void Type(string argument)
{
    var inputs = ((IVisualTreeElement)BottomSheet.Current ?? Display.TopPage(window)).GetVisualTreeDescendants().OfType<InputView>().Where(x => x.IsVisible).ToList();
    var words = argument.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    for (var count = words.Length - 1; count > 0; count--)
    {
        var field = string.Join(" ", words.Take(count));
        var input = inputs.FirstOrDefault(x => Name(x).StartsWith(field, StringComparison.OrdinalIgnoreCase));
        if (input == null)
        {
            continue;
        }

        input.Text = string.Join(" ", words.Skip(count));
        switch (input)
        {
            case Entry entry:
                ((IEntryController)entry).SendCompleted();
                break;
            case SearchBar searchBar:
                ((ISearchBarController)searchBar).OnSearchButtonPressed();
                break;
        }
        return;
    }

    Console.WriteLine($"[no field] {argument}; fields: {string.Join(", ", inputs.Select(Name))}");
}

static string Name(InputView input) => input.Placeholder ?? input.AutomationId ?? input.StyleId ?? string.Empty;
