namespace GalneZo.AppCore.ViewModels;

/// <summary>
/// One row of the "what you've paid" table at the foot of the page. Pure display data.
/// </summary>
public sealed record PaymentRow(string Plan, string Dates, string PaidWith, string Status, bool IsActive)
{
    /// <summary>One-sentence form for automation and assistive technology.</summary>
    public string AccessibleText => $"{Plan}, {Dates}, {PaidWith}, {Status}";
}
