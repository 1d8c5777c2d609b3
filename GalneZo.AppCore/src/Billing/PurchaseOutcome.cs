namespace GalneZo.AppCore.Billing;

/// <summary>
/// The result of a store purchase together with the title and message shown to the learner.
/// </summary>
public sealed record PurchaseOutcome(PurchaseOutcomeKind Kind, string Title, string Message)
{
    /// <summary>Everything except the learner's own cancellation is worth telling them about.</summary>
    public bool ShouldTell => Kind != PurchaseOutcomeKind.Cancelled;
}
