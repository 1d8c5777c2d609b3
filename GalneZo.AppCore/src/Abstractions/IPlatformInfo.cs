using System.Threading.Tasks;

namespace GalneZo.AppCore.Abstractions;

// The single seam between shared view-models and anything the device itself provides.
// One implementation of this lives in the platform project; tests can substitute it.
public interface IPlatformInfo
{
    /// <summary>
    /// Lets shared view-models branch by platform at run time, and tests can substitute it along
    /// with the rest of this interface.
    /// </summary>
    AppPlatform Platform { get; }

    // Checked again on every call; never cached, so a view reacting to connectivity always
    // reads the current value.
    bool IsOnline { get; }

    // IANA time zone.
    string TimeZoneId { get; }

    /// <summary>This build's version string.</summary>
    string AppVersion { get; }

    // Opens a URL in the device's browser.
    Task OpenBrowserAsync(System.Uri uri);

    // Opens the device's mail app with the address already in To:, the subject, and
    // the body filled in; returns false when the device has no handler.
    Task<bool> ComposeEmailAsync(string to, string subject, string body);
}
