// Stand-in for the app's Core API server: the sign-in tokens it issues and checks.
using System.Security.Cryptography;
using GalneZo.AppCore.Abstractions;
using GalneZo.AppCore.Services;
using GalneZo.Client.Helper;
using GalneZo.Client.Services.Implementation.ProcessService;
using GalneZo.Domain.Models.BaseModels;

namespace GalneZo.Stubs.CoreApi;

public static class Auth
{
    /// <summary>A new random token for the account. Unknown tokens (e.g. from before a restart) are refused.</summary>
    public static string IssueToken(this Store store, Account account)
    {
        var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(32));
        store.Tokens[token] = account.Id;
        account.LastOnlineOn = DateTime.UtcNow;
        return token;
    }

    /// <summary>The bearer token of the request; empty when there is none, as when signed out.</summary>
    public static string Bearer(HttpContext http)
    {
        var header = http.Request.Headers.Authorization.ToString();
        return header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? header[7..].Trim() : string.Empty;
    }

    /// <summary>The signed-in account, or null for an anonymous or refused token.</summary>
    public static Account? Caller(this Store store, HttpContext http)
        => store.Tokens.TryGetValue(Bearer(http), out var id) ? store.Account(id) : null;

    /// <summary>The password the app encrypted, or null when it doesn't decrypt.</summary>
    public static string? DecryptPassword(string? cipher)
    {
        try { return new ClientCryptoGraphy().DecryptString(cipher ?? string.Empty, AppKeys.Value); }
        catch (Exception) { return null; }
    }

    /// <summary>The key and IV strings, from the app's own settings so there is one place for them.</summary>
    private static readonly Lazy<ClientAppsAppsetting> AppKeys = new(() =>
    {
        // The provider also sets the app's client header; keep the one the app in this process set.
        var identity = ApiClientIdentity.Value;
        var settings = new AppSettingsProvider(new ServerPlatform()).GenerateAppSetting();
        ApiClientIdentity.Value = identity;
        return settings;
    });

    private sealed class ServerPlatform : IPlatformInfo
    {
        public AppPlatform Platform => AppPlatform.Linux;
        public bool IsOnline => true;
        public string TimeZoneId => "UTC";
        public string AppVersion => "stand-in";
        public Task OpenBrowserAsync(Uri uri) => Task.CompletedTask;
        public Task<bool> ComposeEmailAsync(string to, string subject, string body) => Task.FromResult(false);
    }
}
