namespace GalneZo.AppCore.Services;

/// <summary>
/// Why a sign-in attempt ended. Kept as a value rather than a status code so the view says what
/// happened in plain words.
/// </summary>
public enum SignInOutcome
{
    /// <summary>
    /// As the first member, SignedIn is default(SignInOutcome), so an unset outcome reads as
    /// success. Set it explicitly.
    /// </summary>
    SignedIn,
    Cancelled,

    /// <summary>The address was not confirmed. The message has to say that plainly,
    /// or the person retries an account that can never succeed.</summary>
    EmailNotConfirmed,

    Failed,
}
