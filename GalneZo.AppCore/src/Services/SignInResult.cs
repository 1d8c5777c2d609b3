namespace GalneZo.AppCore.Services;

/// <summary>
/// The one outcome sign-in has, whatever it was fully - the paper lock, the dashboard,
/// and Me's sign-in section all authenticate the same way and each used to present
/// it differently: one said nothing, one stopped the app outright, one showed an alert.
/// <see cref="Cancelled"/> is kept apart from a failure on purpose: someone backing out
/// isn't one, and deserves no words at all.
/// </summary>
public sealed record SignInResult(SignInOutcome Outcome, string? Message = null)
{
    /// <summary>True only for a real sign-in - the one outcome that's worth anything to anyone.</summary>
    public bool Succeeded => Outcome == SignInOutcome.SignedIn;
}
