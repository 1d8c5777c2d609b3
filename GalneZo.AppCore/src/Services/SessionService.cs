using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GalneZo.Client;
using GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;
using GalneZo.Client.Services.Interface.ProcessService;
using GalneZo.AppCore.Abstractions;
using GalneZo.Domain.Dtos.ServiceDtos.UserManaagementService;
using GalneZo.Domain.Models.BaseModels;
using GalneZo.AppCore.Localization;
using GalneZo.Client.ClientConstants;

namespace GalneZo.AppCore.Services;

/// <summary>Identity of the person currently signed in on this device.</summary>
public sealed record SignedInUser(string UserId, string UserName, string Email)
{
    // The first word of the stored name stands in as a first name.
    public string FirstName =>
        UserName.Split(' ', StringSplitOptions.RemoveEmptyEntries).FirstOrDefault() ?? UserName;
}

/// <summary>
/// The single source of truth for who is signed in: a JWT held in secure storage
/// (present means signed in), the user loaded from the CoreApi, and Azure AD B2C
/// supplying sign-in, the password reset and the edit-profile screen. Username/password
/// sign-in against the CoreApi is also supported.
/// </summary>
public sealed class SessionService
{
    private readonly ISecureStorageService _storage;
    private readonly IUserManagementCoreApiService _users;
    private readonly IB2CAuth _b2c;
    private readonly IClientCryptoGraphy _crypto;
    private readonly IAppSettingGeneratorService _settings;

    public SessionService(ISecureStorageService storage, IUserManagementCoreApiService users, IB2CAuth b2c,
        IClientCryptoGraphy crypto, IAppSettingGeneratorService settings)
    {
        _storage = storage;
        _users = users;
        _b2c = b2c;
        _crypto = crypto;
        _settings = settings;
    }

    public SignedInUser User { get; private set; }
    public bool IsSignedIn => User is not null;

    public event EventHandler Changed;

    /// <summary>
    /// Runs at launch. Returns true if there is a usable session - either the JWT in
    /// storage, or a B2C session that can mint one without prompting the student.
    /// </summary>
    public async Task<bool> RestoreAsync()
    {
        // A missing JWT, a failed user load or any thrown error all fall through to the silent B2C
        // path, so a stale stored token does not end the session.
        if (await LoadUserAsync()) return true;

        var b2cToken = await SafeAsync(_b2c.SignInSilentAsync);
        if (string.IsNullOrEmpty(b2cToken)) return false;

        return (await ExchangeB2CTokenAsync(b2cToken)).Succeeded;
    }

    /// <summary>
    /// Renews the CoreApi JWT from the silent B2C session. Returns true if a fresh token
    /// is in place when it returns.
    /// </summary>
    public async Task<bool> RenewApiTokenAsync()
    {
        // A thrown silent sign-in arrives here as null, so it reads the same as having no B2C
        // session.
        var b2cToken = await SafeAsync(_b2c.SignInSilentAsync);
        return !string.IsNullOrEmpty(b2cToken) && (await ExchangeB2CTokenAsync(b2cToken)).Succeeded;
    }

    /// <summary>Signs in through Azure AD B2C - silently if possible, otherwise
    /// interactively - and mints the CoreApi JWT from the B2C token.</summary>
    public async Task<SignInResult> SignInWithB2CAsync(CancellationToken cancellationToken = default)
    {
        // Interactive sign-in is only reached when the silent attempt returns nothing or throws.
        var b2cToken = await SafeAsync(_b2c.SignInSilentAsync);
        if (string.IsNullOrEmpty(b2cToken))
            b2cToken = await SafeAsync(() => _b2c.SignInInteractiveAsync(cancellationToken));

        // A null or empty token means the flow was dismissed or failed, since SafeAsync turns
        // every exception into null. Both are reported as Cancelled.
        return string.IsNullOrEmpty(b2cToken)
            ? new SignInResult(SignInOutcome.Cancelled)
            : await ExchangeB2CTokenAsync(b2cToken);
    }

    /// <summary>Runs the B2C password-reset flow and, on success, signs the student in
    /// with the token the flow returns.</summary>
    public async Task<SignInResult> ResetPasswordWithB2CAsync(CancellationToken cancellationToken = default)
    {
        var b2cToken = await SafeAsync(() => _b2c.ResetPasswordAsync(cancellationToken));
        return string.IsNullOrEmpty(b2cToken)
            ? new SignInResult(SignInOutcome.Cancelled)
            : await ExchangeB2CTokenAsync(b2cToken);
    }

    /// <summary>Opens the B2C edit-profile screen and, on success, exchanges the
    /// returned token for a new CoreApi JWT.</summary>
    public async Task<SignInResult> EditProfileWithB2CAsync(CancellationToken cancellationToken = default)
    {
        var b2cToken = await SafeAsync(() => _b2c.EditProfileAsync(cancellationToken));
        return string.IsNullOrEmpty(b2cToken)
            ? new SignInResult(SignInOutcome.Cancelled)
            : await ExchangeB2CTokenAsync(b2cToken);
    }

    public async Task<SignInResult> SignInWithPasswordAsync(string identity, string password)
    {
        try
        {
            var appsetting = _settings.GenerateAppSetting();
            var response = await _users.LoginUser(new LoginViewModel
            {
                UserIdentity = identity.Trim(),
                Password = _crypto.EncryptString(password, appsetting)
            });
            return await CompleteAsync(response);
        }
        catch (Exception)
        {
            return new SignInResult(SignInOutcome.Failed, Loc.T("We couldn't sign you in just now. Please try again."));
        }
    }

    public async Task SignOutAsync()
    {
        // The local token is removed and listeners are told first, so the device is signed out
        // even if the B2C sign-out throws.
        _storage.Delete(ClientSecureKeys.CoreApiJwtToken);
        User = null;
        Changed?.Invoke(this, EventArgs.Empty);
        // The lambda returns an empty string only to fit SafeAsync's signature.
        await SafeAsync(async () => { await _b2c.SignOutAsync(); return string.Empty; });
    }

    private async Task<SignInResult> ExchangeB2CTokenAsync(string b2cToken)
    {
        try
        {
            var response = await _users.AdB2CLogin(new StringPayload { data = b2cToken });
            return await CompleteAsync(response);
        }
        catch (Exception)
        {
            return new SignInResult(SignInOutcome.Failed, Loc.T("We couldn't sign you in just now. Please try again."));
        }
    }

    /// <summary>
    /// Shared outcome handling - stores the JWT and loads the user on success, and
    /// translates the system's failure strings into an outcome the UI can act on.
    /// </summary>
    private async Task<SignInResult> CompleteAsync(LoginResponseDto response)
    {
        // Success needs code "00" and a non-empty Response. Response carries the token with a
        // prefix, e.g. "Token: abc" is stored as "abc".
        if (response?.ResponseCode == "00" && !string.IsNullOrEmpty(response.Response))
        {
            await _storage.Save(ClientSecureKeys.CoreApiJwtToken,
                response.Response.Replace("Token:", string.Empty).Trim());
            // The JWT stays saved even when loading the user fails, so the next RestoreAsync tries
            // it again.
            return await LoadUserAsync()
                ? new SignInResult(SignInOutcome.SignedIn)
                : new SignInResult(SignInOutcome.Failed, Loc.T("Signed in, but we couldn't load your account. Please try again."));
        }

        // On failure Response holds the system's message. A null response gives an empty message
        // and the generic text.
        var message = response?.Response ?? string.Empty;
        if (message.Contains("confirm your email", StringComparison.OrdinalIgnoreCase))
            return new SignInResult(SignInOutcome.EmailNotConfirmed,
                Loc.T("Please confirm your email first. We've sent a code to your inbox - check Spam or Junk too."));

        return new SignInResult(SignInOutcome.Failed,
            string.IsNullOrWhiteSpace(message) ? Loc.T("Sign-in failed. Please try again.") : message);
    }

    private async Task<bool> LoadUserAsync()
    {
        try
        {
            // Without a stored token the CoreApi is never called.
            if (string.IsNullOrEmpty(await _storage.Get(ClientSecureKeys.CoreApiJwtToken))) return false;

            var response = await _users.GetBasicUserInfo();
            if (response?.ResponseCode != "00" || string.IsNullOrEmpty(response.Response?.UserId))
                return false;

            // Null names become empty so FirstName never sees null.
            User = new SignedInUser(response.Response.UserId, response.Response.UserName ?? string.Empty,
                response.Response.UserEmail ?? string.Empty);
            Changed?.Invoke(this, EventArgs.Empty);
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    private static async Task<string> SafeAsync(Func<Task<string>> action)
    {
        // Null stands for both failure and cancellation; callers cannot tell them apart.
        try { return await action(); } catch (Exception) { return null; }
    }
}
