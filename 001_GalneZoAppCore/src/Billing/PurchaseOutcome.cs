namespace GalneZo.AppCore.Billing;

/// <summary>How a store purchase ended, reduced to what the UI is allowed to show.</summary>
public enum PurchaseOutcomeKind
{
    Completed,
    Pending,
    /// <summary>
    /// The only kind ShouldTell suppresses; any kind added later is shown unless ShouldTell
    /// changes.
    /// </summary>
    Cancelled,
    Unavailable,
    Rejected,
    Failed,
    Unauthorized,
    Restored,
    Refunded,
}

/// <summary>
/// The result of a store purchase together with the title and message shown to the learner.
/// </summary>
public sealed record PurchaseOutcome(PurchaseOutcomeKind Kind, string Title, string Message)
{
    /// <summary>Everything except the learner's own cancellation is worth telling them about.</summary>
    public bool ShouldTell => Kind != PurchaseOutcomeKind.Cancelled;
}
