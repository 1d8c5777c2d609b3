// Stand-in start: `dotnet run --project stubs/Start`. Starts the Core API stand-in in this
// process (unless MINOVO_API_URL already names a server), points the program at it, and starts
// the real program with only IB2CAuth swapped for the B2C sign-in stand-in.
using GalneZo.AppCore.Abstractions;
using GalneZo.Desktop;
using GalneZo.Desktop.Services;
using GalneZo.Stubs.CoreApi;
using Microsoft.Extensions.DependencyInjection;

namespace GalneZo.Stubs.Start;

public static class StandInStart
{
    [STAThread]
    public static void Main(string[] args)
    {
        CoreApiServer? server = null;
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("MINOVO_API_URL")))
        {
            server = CoreApiServer.StartAsync().GetAwaiter().GetResult();
            Environment.SetEnvironmentVariable("MINOVO_API_URL", server.BaseUrl);
            Console.WriteLine($"Core API stand-in listening on {server.BaseUrl}");
            // Ctrl+C or a stop signal stops the server's host only; the program ends with it.
            _ = server.WaitForShutdownAsync().ContinueWith(_ => Environment.Exit(0));
        }
        App.ServicesOverride = Services(new SettingsStore());
        GalneZo.Desktop.Program.Main(args);
        server?.StopAsync().GetAwaiter().GetResult();
    }

    /// <summary>The App's own services, with the B2C sign-in stand-in in place of DesktopB2CAuth.</summary>
    public static IServiceProvider Services(SettingsStore settings)
        => App.ConfigureServices(new ServiceCollection(), settings)
            .AddSingleton<IB2CAuth, StandInB2CAuth>()
            .BuildServiceProvider();
}
