/*
 * Answers platform questions from the .NET runtime, and opens URLs and mailto links by starting a
 * process: xdg-open on Linux, shell execution elsewhere.
 */
using System.Diagnostics;
using System.Net.NetworkInformation;
using System.Reflection;
using GalneZo.AppCore.Abstractions;

namespace GalneZo.Desktop.Services;

public sealed class PlatformInfo : IPlatformInfo
{
    public AppPlatform Platform => OperatingSystem.IsWindows() ? AppPlatform.Windows
        : OperatingSystem.IsMacOS() ? AppPlatform.MacOS
        : AppPlatform.Linux;

    public bool IsOnline => NetworkInterface.GetIsNetworkAvailable();

    public string TimeZoneId => TimeZoneInfo.Local.Id;

    /// <summary>
    /// Formatted to three parts (major.minor.build). Falls back to 1.0.0 when the entry assembly or
    /// its version is missing.
    /// </summary>
    public string AppVersion { get; } = Assembly.GetEntryAssembly()?.GetName().Version?.ToString(3) ?? "1.0.0";

    public Task OpenBrowserAsync(Uri uri)
    {
        Open(uri.ToString());
        return Task.CompletedTask;
    }

    /// <summary>
    /// Subject and body are percent-escaped. The result only reports whether a process started, not
    /// whether any mail was sent.
    /// </summary>
    public Task<bool> ComposeEmailAsync(string to, string subject, string body)
        => Task.FromResult(Open($"mailto:{to}?subject={Uri.EscapeDataString(subject)}&body={Uri.EscapeDataString(body)}"));

    internal static bool Open(string target)
    {
        try
        {
            if (OperatingSystem.IsLinux())
                Process.Start(new ProcessStartInfo("xdg-open", target) { UseShellExecute = false });
            else
                Process.Start(new ProcessStartInfo(target) { UseShellExecute = true });
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }
}
