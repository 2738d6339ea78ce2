using Caliburn.Micro;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices.Sensors;
using Valsano.Core.Managers;
using Valsano.Host;
using Valsano.Server;

namespace Valsano.Tests.TestSupport;

/// <summary>
/// The servers' stand-in on a free loopback port, and the app started on the phone's stand-in
/// with VALSANO_SERVER pointing at it, once for the tests of the "App" collection.
/// </summary>
public sealed class AppFixture : IDisposable
{
    private readonly WebApplication _server;

    public Window Window { get; }

    public SimpleContainer Container => Valsano.App.Container;

    /// <summary>
    /// The page on top, as the phone shows it.
    /// </summary>
    public Page TopPage => Display.TopPage(Window);

    /// <summary>
    /// Waits, up to ten seconds, until the app's work in the background has done what is asked.
    /// </summary>
    public static async Task Until(Func<bool> done)
    {
        for (var i = 0; i < 200 && !done(); i++)
        {
            await Task.Delay(50);
        }
    }

    /// <summary>
    /// The view model of the page on top, once it is bound and the condition holds.
    /// </summary>
    public async Task<T> OnTop<T>(Func<T, bool> ready)
    {
        await Until(() => TopPage.BindingContext is T model && ready(model));
        return Assert.IsType<T>(TopPage.BindingContext);
    }

    /// <summary>
    /// Answers the dialog the app opens, as the next input line does in the host, and waits for
    /// the app to act on it.
    /// </summary>
    public async Task Answer(string line)
    {
        await Until(() => Dialogs.Open != null);
        Dialogs.Open!.Value.Answer(line);
        await Task.Delay(200);
    }

    public AppFixture()
    {
        _server = ValsanoServer.Build(new[] { "--urls", "http://127.0.0.1:0" });
        _server.StartAsync().GetAwaiter().GetResult();
        var address = _server.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.First();
        Environment.SetEnvironmentVariable("VALSANO_SERVER", address);

        Window = Phone.Start(Directory.CreateTempSubdirectory("valsano-app").FullName, Path.Combine(AppContext.BaseDirectory, "Raw"), new Location(51.41, -0.34));
        Dialogs.Install(Window);

        // The app's start loads its data without waiting; the supporters come last.
        var supporters = Container.GetInstance<ISupporterManager>();
        for (var i = 0; i < 100 && supporters.Patreons.Count == 0; i++)
        {
            Thread.Sleep(100);
        }
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("VALSANO_SERVER", null);
        _server.StopAsync().GetAwaiter().GetResult();
    }
}

[CollectionDefinition("App")]
public class AppCollection : ICollectionFixture<AppFixture>
{
}
