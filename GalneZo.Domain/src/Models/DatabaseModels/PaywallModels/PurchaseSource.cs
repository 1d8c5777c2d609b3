using System.ComponentModel.DataAnnotations;

namespace GalneZo.Domain.Models.DatabaseModels.PaywallModels;

/// <summary>
/// Where a paid plan was bought from: which paywall, which plan, monthly or yearly,
/// and which store.
/// </summary>
public class PurchaseSource : BaseDatabaseClass
{
    public long UserId { get; set; }
    /// <summary>
    /// One of PaywallSources; the longest values, at 12 characters, fit within 20.
    /// </summary>
    [MaxLength(20)]
    public string Source { get; set; } = PaywallSources.Plans;
    [MaxLength(40)]
    public string Plan { get; set; } = string.Empty;
    /// <summary>"monthly" or "yearly".</summary>
    [MaxLength(10)]
    public string Period { get; set; } = string.Empty;
    [MaxLength(20)]
    public string Store { get; set; } = string.Empty;
}

/// <summary>
/// Which screen a purchase began on.
/// </summary>
public static class PaywallSources
{
    public const string Onboarding = "onboarding";
    public const string LockedPaper = "locked-paper";
    public const string AfterResult = "after-result";
    public const string Plans = "plans";

    /// <summary>
    /// A new source constant belongs in this list too.
    /// </summary>
    public static readonly string[] All = { Onboarding, LockedPaper, AfterResult, Plans };
}

/// <summary>What the purchase flow reports about a purchase.</summary>
public sealed class PurchaseSourceRequestModel
{
    /// <summary>
    /// A report that leaves out the source defaults to the plans screen.
    /// </summary>
    public string Source { get; set; } = PaywallSources.Plans;
    public string Plan { get; set; } = string.Empty;
    public string Period { get; set; } = string.Empty;
    public string Store { get; set; } = string.Empty;
}

/// <summary>One row of the source report: how many purchases began at a source.</summary>
public sealed class PurchaseSourceCount
{
    public string Source { get; set; } = string.Empty;
    public int Purchases { get; set; }
}
