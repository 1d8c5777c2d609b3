using System.Threading.Tasks;

namespace GalneZo.AppCore.Billing;

/// <summary>
/// Billing over a hosted web checkout, in the system browser rather than inside the app.
/// </summary>
public interface IWebCheckout
{
    /// <summary>Whether the web checkout can be opened.</summary>
    bool IsAvailable { get; }

    /// <summary>
    /// Opens the web checkout page for the chosen plan and period in the system browser.
    /// </summary>
    Task OpenAsync(string plan, BillingPeriod period);

    /// <summary>
    /// Opens the page where the signed-in person manages an existing subscription.
    /// </summary>
    Task OpenManageAsync();
}

/// <summary>
/// The two billing lengths that serve every plan.
/// </summary>
public enum BillingPeriod
{
    /// <summary>
    /// As the first member, Monthly is default(BillingPeriod), so an unset period opens the monthly
    /// checkout.
    /// </summary>
    Monthly,
    Yearly,
}
