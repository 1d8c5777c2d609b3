using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GalneZo.AppCore.Billing;

/// <summary>Billing over the platform's own storefront API: Play Billing Library on Android,
/// StoreKit 2 on iOS.</summary>
public interface IStoreBilling
{
    /// <summary>Whether there is a store to ask, and it is responsive.</summary>
    bool IsAvailable { get; }

    /// <summary>The platform's store name for the purchase screen's caption, so App.cs does
    /// not have to know its own runtime.</summary>
    string StoreName { get; }

    /// <summary>
    /// Returns strings rather than amounts, so the caller shows prices without doing currency
    /// arithmetic.
    /// </summary>
    Task<IReadOnlyDictionary<string, string>> GetPricesAsync(IReadOnlyList<StoreProduct> products);

    Task<StorePurchase> PurchaseAsync(StoreProduct product, Func<string, int> rankOf);

    Task<IReadOnlyList<StorePurchase>> GetOwnedAsync();

    /// <summary>
    /// Takes a product id, unlike IWebCheckout.OpenManageAsync, which takes none.
    /// </summary>
    Task OpenManageAsync(string productId);
}
