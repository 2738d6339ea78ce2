// The servers' stand-in: its start. `dotnet run --project stubs/Valsano.Server` answers on
// http://127.0.0.1:5080 until stopped; see ValsanoServer.cs for the settings.

Valsano.Server.ValsanoServer.Build(args).Run();
