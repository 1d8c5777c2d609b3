// Stand-in for Azure AD B2C sign-in (DesktopB2CAuth/MSAL), which can't be had here: every flow
// signs the stand-in account in at once with a B2CStandInTokens token. The "signed in" mark is
// kept in the app's secure storage, so a silent sign-in works after a restart, until sign-out.
using GalneZo.AppCore.Abstractions;
using GalneZo.Client.Services.Interface.ProcessService;

namespace GalneZo.Stubs.Start;

public sealed class StandInB2CAuth(ISecureStorageService store) : IB2CAuth
{
    private const string SignedInKey = "b2c.stand-in.email";

    public async Task<string?> SignInSilentAsync()
        => await store.Get(SignedInKey) is { Length: > 0 } email ? B2CStandInTokens.Make(email) : null;

    public Task<string> SignInInteractiveAsync(CancellationToken cancellationToken) => SignInAsync();

    public Task<string> ResetPasswordAsync(CancellationToken cancellationToken) => SignInAsync();

    public Task<string> EditProfileAsync(CancellationToken cancellationToken) => SignInAsync();

    public Task SignOutAsync()
    {
        store.Delete(SignedInKey);
        return Task.CompletedTask;
    }

    private async Task<string> SignInAsync()
    {
        await store.Save(SignedInKey, B2CStandInTokens.DefaultEmail);
        return B2CStandInTokens.Make();
    }
}
