/*
 * Signs users in through MSAL against B2C authorities and returns access tokens, or null when
 * there is no cached account or the user cancels. The constructor builds one public client app and
 * ties its token cache to the secure store. Before each cache access, the stored base64 blob is
 * loaded. After any access that changed the cache, it is written back. Silent sign-in reuses the
 * first cached account for the policy. The sign-in, password-reset and profile-edit flows all
 * share one helper that opens the system browser and shows custom result pages.
 */
using GalneZo.AppCore.Abstractions;
using GalneZo.Domain.Models.BaseModels;
using Microsoft.Identity.Client;
using GalneZo.Client.Services.Interface.ProcessService;

namespace GalneZo.Desktop.Services;

/// <summary>
/// MSAL on the desktop.
/// AcquireTokenInteractive opens the system browser on a one-shot localhost listener, so the
/// app never hosts a sign-in page itself.
/// Refresh tokens live in a serialized MSAL cache that we keep in SecureStorage.
/// </summary>
public sealed class DesktopB2CAuth : IB2CAuth
{
    public const string RedirectUri = "http://localhost";
    private const string CacheKey = "msal.cache";

    private readonly ClientAppsAppsetting _appSettings;
    private readonly IPublicClientApplication _pca;
    private readonly IPlatformInfo _platform;

    public DesktopB2CAuth(IAppSettingGeneratorService settings, ISecureStorageService store, IPlatformInfo platform)
    {
        _appSettings = settings.GenerateAppSetting();
        _platform = platform;
        _pca = PublicClientApplicationBuilder.Create(_appSettings.ADB2CClientId).WithB2CAuthority(_appSettings.ADB2CAuthority)
            .WithRedirectUri(RedirectUri).Build();

        // Bridge MSAL's in-memory cache to SecureStorage so a restart doesn't mean a full
        // interactive round trip.
        _pca.UserTokenCache.SetBeforeAccess(args =>
        {
            // The cache callbacks are synchronous, so the async store is blocked on here. A
            // missing or empty blob leaves MSAL's cache as it is, while a blob that isn't valid
            // base64 throws from inside the cache access.
            var blob = store.Get(CacheKey).GetAwaiter().GetResult();
            if (!string.IsNullOrEmpty(blob)) args.TokenCache.DeserializeMsalV3(Convert.FromBase64String(blob));
        });
        _pca.UserTokenCache.SetAfterAccess(args =>
        {
            // Saving only when MSAL reports a change keeps plain reads from rewriting the store on
            // every token lookup.
            if (args.HasStateChanged)
                store.Save(CacheKey, Convert.ToBase64String(args.TokenCache.SerializeMsalV3())).GetAwaiter().GetResult();
        });
    }

    public async Task<string?> SignInSilentAsync()
    {
        // Accounts are filtered by the configured policy, so accounts cached under other policies
        // are not used for silent sign-in.
        var account = (await _pca.GetAccountsAsync(_appSettings.ADB2CPolicy).ConfigureAwait(false)).FirstOrDefault();
        if (account is null) return null;
        // Any MSAL failure here, such as a refresh that now needs user interaction, is not caught
        // and reaches the caller.
        var result = await _pca.AcquireTokenSilent(_appSettings.ADB2CApiScopesArray, account)
            .WithB2CAuthority(_appSettings.ADB2CAuthority).ExecuteAsync().ConfigureAwait(false);
        return result.AccessToken;
    }

    public async Task<string?> SignInInteractiveAsync(CancellationToken cancellationToken)
    {
        try
        {
            return (await Interactive(_appSettings.ADB2CAuthority, cancellationToken)).AccessToken;
        }
        catch (MsalServiceException ex) when (ex.Message.Contains("AADB2C90118", StringComparison.OrdinalIgnoreCase))
        {
            // User clicked "Forgot your password?" on the sign-in page — go straight to reset
            // and, on success, sign that account in.
            return await ResetPasswordAsync(cancellationToken);
        }
        catch (MsalClientException ex) when (ex.ErrorCode == "authentication_canceled")
        {
            return null;     // user closed the browser / hit back
        }
    }

    public async Task<string?> ResetPasswordAsync(CancellationToken cancellationToken)
    {
        try
        {
            // Only cancellation is turned into null; other MSAL errors from the reset flow
            // propagate.
            return (await Interactive(_appSettings.ADB2CResetPasswordAuthority, cancellationToken)).AccessToken;
        }
        catch (MsalClientException ex) when (ex.ErrorCode == "authentication_canceled") { return null; }
    }

    public async Task<string?> EditProfileAsync(CancellationToken cancellationToken)
    {
        try
        {
            return (await Interactive(_appSettings.ADB2CEditProfileAuthority, cancellationToken)).AccessToken;
        }
        catch (MsalClientException ex) when (ex.ErrorCode == "authentication_canceled") { return null; }
    }

    public async Task SignOutAsync()
    {
        // Accounts are listed without a policy filter, so every cached account is removed, not
        // just those that silent sign-in would pick.
        foreach (var account in await _pca.GetAccountsAsync().ConfigureAwait(false))
            await _pca.RemoveAsync(account).ConfigureAwait(false);
    }

    // -- interactive sign-in over the system browser (one-shot localhost listener) -----------

    private Task<AuthenticationResult> Interactive(string authority, CancellationToken cancellationToken)
    {
        // MSAL fills the {0} and {1} placeholders in the error page with the error code and
        // description.
        var opts = new SystemWebViewOptions
        {
            HtmlMessageSuccess = Page("Signed in", "You can close this tab and go back to TalveTra."),
            HtmlMessageError = Page("Sign-in didn't finish", "Go back to TalveTra and try again. ({0}: {1})"),
            OpenBrowserAsync = uri => _platform.OpenBrowserAsync(uri)
        };
        // A null authority falls back to the sign-in authority. SelectAccount shows the account
        // picker even when an account is already cached.
        return _pca.AcquireTokenInteractive(_appSettings.ADB2CApiScopesArray)
            .WithB2CAuthority(authority ?? _appSettings.ADB2CAuthority)
            .WithUseEmbeddedWebView(false)
            .WithSystemWebViewOptions(opts)
            .WithPrompt(Prompt.SelectAccount)
            .ExecuteAsync(cancellationToken);
    }

    /// <summary>
    /// Title and text are inserted as-is without HTML escaping. The braces in the error text arrive
    /// as literal characters, so they survive for MSAL to fill later.
    /// </summary>
    private static string Page(string title, string text) => $"""
<html><head><meta charset="utf-8"><title>TalveTra</title></head>
<body style="font-family:sans-serif;background:#F8F5EC;color:#241E0C;display:flex;align-items:center;justify-content:center;height:90vh">
<div style="text-align:center"><h2>{title}</h2><p>{text}</p></div></body></html>
""";
}
