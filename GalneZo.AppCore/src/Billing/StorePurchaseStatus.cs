namespace GalneZo.AppCore.Billing;

/// <summary>How a store purchase ended.</summary>
public enum StorePurchaseStatus
{
    /// <summary>
    /// The order fixes the underlying values; Purchased is 0 and is the default.
    /// </summary>
    Purchased,
    Deferred,
    Pending,
    Cancelled,
    AlreadyOwned,
    ProductUnavailable,
    StoreUnavailable,
    Failed,
}
