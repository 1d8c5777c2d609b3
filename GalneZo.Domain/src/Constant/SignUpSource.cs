using System.Security.Claims;

namespace GalneZo.Domain.Constant;

/// <summary>
/// Where a new account was created, and on what - for sign-up reports.
///
/// The client is told apart by the application a token was issued for: the app's client id means
/// the app, anything else the web. The platform comes from a header and is sanitised to a fixed
/// list rather than stored verbatim.
/// </summary>
public static class SignUpSource
{
    /// <summary>The app's client id, on every platform.</summary>
    public const string AppClientId = "00000000-0000-0000-0000-000000000000";

    public const string Web = "web";
    public const string App = "app";

    // The claim that carries the client a token was issued for.
    public const string ClientClaim = "ae_client";

    public const string PlatformHeader = "X-Minovo-Client";

    /// <summary>
    /// The value is trimmed and compared ignoring case. Null or any other id counts as Web.
    /// </summary>
    public static string Client(string azpOrAud) =>
        string.Equals(azpOrAud?.Trim(), AppClientId, StringComparison.OrdinalIgnoreCase) ? App : Web;

    /// <summary>
    /// Whether a request came from the web portal: an Administrator always counts, otherwise the
    /// client claim must say web.
    /// </summary>
    public static bool IsPortalCaller(ClaimsPrincipal user)
    {
        // A null principal is never a portal caller.
        if (user == null) return false;
        // The role is checked before the claim, so an Administrator passes even without a client
        // claim.
        if (user.IsInRole("Administrator")) return true;
        // The claim must equal "web" exactly; "Web" does not count.
        return string.Equals(user.FindFirst(ClientClaim)?.Value, Web, StringComparison.Ordinal);
    }

    // Device platforms accepted from the platform header.
    private static readonly string[] Platforms = ["android", "ios", "windows", "linux", "macos"];

    /// <summary>
    /// PlatformHeader: {platform}/{version} - e.g. ios/1.4.2, android/2.1.0.
    /// An unknown platform is dropped rather than stored, and a version that is empty, too long or
    /// holds other characters is dropped as well.
    /// </summary>
    public static (string Platform, string Version) Platform(string header)
    {
        if (string.IsNullOrWhiteSpace(header)) return (null, null);

        // Split at the first slash only: "ios/1.2/3" leaves version "1.2/3", which then fails the
        // character check and is dropped.
        var parts = header.Trim().Split('/', 2);
        var platform = parts[0].Trim().ToLowerInvariant();

        // An unknown platform drops the version as well.
        if (!Platforms.Contains(platform)) return (null, null);

        var version = parts.Length > 1 ? parts[1].Trim() : null;

        // Loose - plenty of clients send 2 or 4 part versions, or a build suffix - but still bounded.
        if (string.IsNullOrEmpty(version) || version.Length > 20 ||
            !version.All(ch => char.IsAsciiLetterOrDigit(ch)
                            || ch is '.' or '-' or '+'))
            version = null;

        return (platform, version);
    }

    /// <summary>
    /// The country for reporting. A two-letter region code resolves to its English name through the
    /// region culture data; anything else is kept as given. Either way it is cut to 64 characters.
    /// </summary>
    public static string Country(string b2cCountry)
    {
        if (string.IsNullOrWhiteSpace(b2cCountry)) return null;

        var value = b2cCountry.Trim();

        // Two ASCII letters are tried as a region, in either case: "ng" gives "Nigeria".
        // RegionInfo throws ArgumentException for codes it doesn't know.
        if (value.Length == 2 && value.All(char.IsAsciiLetter))
            try { return Trim(new System.Globalization.RegionInfo(value.ToUpperInvariant()).EnglishName); }
            catch (ArgumentException) { /* not a region code after all - keep it as given */ }

        return Trim(value);
    }

    private static string Trim(string value)
    {
        var v = value.Trim();
        // Values over 64 characters keep only their first 64.
        return v.Length > 64 ? v.Substring(0, 64) : v;
    }
}
