using System.Threading;
using System.Threading.Tasks;

namespace GalneZo.AppCore.Abstractions;

/// <summary>
/// On-device B2C account management, talking to the same tenant policies the website
/// uses. Sign-in returns the ID token the API validates; the other two flows leave the
/// signed-in state untouched.
/// </summary>
public interface IB2CAuth
{
    /// <summary>
    /// Restores a signed-in session silently. Returns the ID token, or null when no account is
    /// cached or silent refresh fails.
    /// </summary>
    Task<string?> SignInSilentAsync();

    /// <summary>
    /// The interactive sign-in sheet (MSAL's system web view, ASWebAuthenticationSession or
    /// Custom Tabs).
    /// </summary>
    Task<string> SignInInteractiveAsync(CancellationToken cancellationToken);

    /// <summary>
    /// The B2C "reset password" policy flow. Does not sign anyone in.
    /// </summary>
    Task<string> ResetPasswordAsync(CancellationToken cancellationToken);

    /// <summary>
    /// The B2C "edit profile" policy flow (change name or email). Does not sign anyone in.
    /// </summary>
    Task<string> EditProfileAsync(CancellationToken cancellationToken);

    /// <summary>Clears the cached account and tokens.</summary>
    Task SignOutAsync();
}
