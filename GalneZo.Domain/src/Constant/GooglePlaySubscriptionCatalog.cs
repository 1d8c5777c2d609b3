namespace GalneZo.Domain.Constant;

public static class GooglePlaySubscriptionCatalog
{
    /// <summary>
    /// The refusal wording for "this purchase token is already activated by another account".
    /// </summary>
    public const string OwnedByAnotherAccount =
        "This Google Play purchase belongs to another Minovo account. Sign in with that account to use the plan.";

    /// <summary>
    /// Two product ids map to "Pro". Keys are matched with case sensitivity.
    /// </summary>
    public static readonly Dictionary<string, string> ProductIdToTierName =
        new()
        {
            ["aestartersub"] = "Starter",
            ["aestandardsub"] = "Standard",
            ["aepromonthsub"] = "Pro",
            ["aeprosub"] = "Pro",
        };
}
