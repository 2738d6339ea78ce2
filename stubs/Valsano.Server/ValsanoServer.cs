// The servers' stand-in: builds the web application. It binds to 127.0.0.1 on the port of the
// VALSANO_SERVER_PORT setting (default 5080) unless --urls or ASPNETCORE_URLS says otherwise,
// loads the store from data/ (VALSANO_SERVER_DATA names another folder) and answers under
// /{host}/... for the app's API and blob storage, the accounts service and the events' website.
// The app reaches it with VALSANO_SERVER=http://127.0.0.1:5080.

using Valsano.Server.Endpoints;
using Valsano.Server.Store;

namespace Valsano.Server;

public static class ValsanoServer
{
    public const int DefaultPort = 5080;

    public static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
        if (string.IsNullOrEmpty(builder.Configuration["urls"]))
        {
            var port = int.TryParse(Environment.GetEnvironmentVariable("VALSANO_SERVER_PORT"), out var setting) ? setting : DefaultPort;
            builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
        }

        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        // Property names as the app's models spell them.
        builder.Services.ConfigureHttpJsonOptions(options => options.SerializerOptions.PropertyNamingPolicy = null);

        var dataFolder = Environment.GetEnvironmentVariable("VALSANO_SERVER_DATA") ?? Path.Combine(AppContext.BaseDirectory, "data");
        var store = new DataStore(dataFolder);
        builder.Services.AddSingleton(store);

        var app = builder.Build();
        FunctionsApi.Map(app, store);
        BlobStorage.Map(app, store);
        AccountsService.Map(app, store);
        Website.Map(app, store);

        app.Lifetime.ApplicationStarted.Register(() =>
            Console.WriteLine($"Valsano.Server (the servers' stand-in) is listening on {string.Join(", ", app.Urls)}; data from {dataFolder}"));

        return app;
    }
}
