using System.Diagnostics;

namespace Valsano.Tests.App;

public class HostTests
{
    [Fact]
    public void TheHostRunsAScriptOfCommandsAndPrintsEachScreen()
    {
        var start = new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "Valsano.Host.dll")}\"")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            UseShellExecute = false
        };
        start.Environment["VALSANO_HOST_DATA"] = Directory.CreateTempSubdirectory("valsano-host").FullName;
        using var host = Process.Start(start)!;
        host.StandardInput.Write("menu\ntap About\nback\nquit\n");
        host.StandardInput.Close();
        var output = host.StandardOutput.ReadToEnd();
        Assert.True(host.WaitForExit(60000));

        var screens = output.Split("> ");
        Assert.Contains("== Me ==", screens[0]);
        Assert.Contains("[menu]", screens[1]);
        Assert.Contains("- Settings", screens[1]);
        Assert.Contains("== About ==", screens[2]);
        Assert.Contains(typeof(Valsano.App).Assembly.GetName().Version!.ToString(3), screens[2]);
        Assert.Contains("== Me ==", screens[3]);
    }
}
