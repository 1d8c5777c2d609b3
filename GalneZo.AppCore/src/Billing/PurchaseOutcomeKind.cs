namespace GalneZo.AppCore.Billing;

/// <summary>
/// What a purchase is for the paywall to say after: a true grant is what the
/// person bought, a scheduled one (an upgrade taking effect next month) reads differently, a
/// cancellation queued for the end of the month is a pending one, and anything that
/// happened but could not be read back yet says so without pretending a grant that did not
/// come. Failed is none of those: nothing happened and nothing was refused, the
/// person can read the same message and try again.
/// </summary>
public enum PurchaseOutcomeKind
{
    Active,
    Scheduled,
    Pending,
    /// <summary>
    /// Must not be shown as a grant, because the purchase may have happened but could not be read
    /// back yet.
    /// </summary>
    NotConfirmedYet,
    Cancelled,
    Failed,
}
