using System;
using System.Linq;
using Avalonia;

namespace GalneZo.Desktop;

/// <summary>Desktop entry point — boots Avalonia. Sets <see cref="App.LaunchLink"/>
/// to the first absolute URL passed on the command line at launch, if any.</summary>
internal static class Program
{
    [STAThread]
    public static void Main(string[] args)
    {
        // Arguments that do not parse as absolute URIs are skipped, and with none LaunchLink is
        // null. It is set before Avalonia starts.
        App.LaunchLink = args.Select(a => Uri.TryCreate(a, UriKind.Absolute, out var u) ? u : null)
                             .FirstOrDefault(u => u is not null);
        // Without WebKitGTK on Linux the native web view only shows a notice, so the exam screen
        // takes its plain fallbacks instead.
        Views.ExamScreenView.UseWebView = !OperatingSystem.IsLinux()
            || Avalonia.Platform.WebViewAdapterInfo.GetAdapterInfo(Avalonia.Platform.WebViewAdapterType.WebKitGtk).IsInstalled;
        BuildAvaloniaApp().StartWithClassicDesktopLifetime(args);
    }

    public static AppBuilder BuildAvaloniaApp() =>
        AppBuilder.Configure<App>().UsePlatformDetect().LogToTrace();
}
