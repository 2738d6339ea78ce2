using System.Diagnostics;

namespace Valsano.Tests.App;

public class HostTests
{
    [Fact]
    public void TheHostRunsAScriptOfCommandsAndPrintsEachScreen()
    {
        // The host runs from its own build output, beside the assemblies it was built with.
        var output = Path.GetRelativePath(Path.Combine(TestSupport.CoreHarness.RepositoryRoot(), "tests", "Valsano.Tests"), AppContext.BaseDirectory);
        var start = new ProcessStartInfo("dotnet", $"\"{Path.Combine(TestSupport.CoreHarness.RepositoryRoot(), "stubs", "Valsano.Host", output, "Valsano.Host.dll")}\"")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            UseShellExecute = false
        };
        start.Environment["VALSANO_HOST_DATA"] = Directory.CreateTempSubdirectory("valsano-host").FullName;
        using var host = Process.Start(start)!;
        host.StandardInput.Write("menu\ntap About\nback\ntap I don't have a barcode\nUK\nquit\n");
        host.StandardInput.Close();
        var printed = host.StandardOutput.ReadToEnd();
        Assert.True(host.WaitForExit(60000));

        var screens = printed.Split("> ");
        Assert.Contains("== Me ==", screens[0]);
        Assert.Contains("[menu]", screens[1]);
        Assert.Contains("- Settings", screens[1]);
        Assert.Contains("== About ==", screens[2]);
        Assert.Contains(typeof(Valsano.App).Assembly.GetName().Version!.ToString(3), screens[2]);
        Assert.Contains("== Me ==", screens[3]);
        // An action sheet is printed with its choices, and the next line answers it.
        Assert.Contains("[choose] Select Country", screens[4]);
        Assert.Contains("[browser https://www.valsano.org.uk/register/]", screens[5]);
    }
}
