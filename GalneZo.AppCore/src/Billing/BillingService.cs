using GalneZo.AppCore.Abstractions;
using GalneZo.AppCore.Localization;
using GalneZo.AppCore.Services;
using GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;
using GalneZo.Client.Services.Interface.ProcessService;
using GalneZo.Domain.Constant;

namespace GalneZo.AppCore.Billing;

/// <summary>
/// Talks to Google Play, and keeps Minovo in step with it.
///
/// <para>
/// You buy by catalogue tier, plus an optional base plan when the Play product carries more than one
/// period. After a purchase the receipt goes to <c>VerifyGooglePlaySubscription</c>, and a restore
/// or a reconcile sends owned receipts to the same endpoint.
/// </para>
/// </summary>
public sealed class BillingService
{
    private readonly IStoreBilling _store;
    private readonly ISubscriptionsCoreApiService _subscriptions;
    private readonly IAppSettingGeneratorService _settings;
    private readonly SessionService _session;
    private readonly PlanService _plans;

    public BillingService(
        IStoreBilling store,
        ISubscriptionsCoreApiService subscriptions,
        IAppSettingGeneratorService settings,
        SessionService session,
        PlanService plans)
    {
        _store = store;
        _subscriptions = subscriptions;
        _settings = settings;
        _session = session;
        _plans = plans;
    }

    /// True only when this install sells plans in-app at all.
    public bool StoreAvailable => _store.IsAvailable;

    /// The store actually in use, so prices and messages can name it.
    public string StoreName => _store.StoreName;

    /// Which Play product and base plan a tier and period correspond to. A tier that is not a paid
    /// plan cannot be bought, so it is refused rather than guessed at.
    public StoreProduct ProductFor(string plan, BillingPeriod period)
    {
        var setting = _settings.GenerateAppSetting();

        // Ranks 1 to 3 map to the Starter, Standard and Pro settings. Any other rank throws, so a
        // free or unknown tier never reaches the store.
        var (monthly, yearly) = PlanService.Rank(plan) switch
        {
            1 => (setting.MonthyStarterSubscriptionProductId, setting.YearlyStarterSubscriptionProductId),
            2 => (setting.MonthlyStandardSubscriptionProductId, setting.YearlyStandardSubscriptionProductId),
            3 => (setting.MontlyProSubscriptionProductId, setting.YearlyProSubscriptionProductId),
            _ => throw new ArgumentOutOfRangeException(nameof(plan), plan, "Not a paid plan"),
        };

        // Monthly always means the monthly product with no base plan. A missing setting becomes an
        // empty product ID, not null.
        if (period == BillingPeriod.Monthly)
            return new StoreProduct(monthly ?? string.Empty, null);

        // A separate yearly Play product when there is one; otherwise the period is a base plan on
        // the same product.
        return !string.IsNullOrEmpty(yearly)
            ? new StoreProduct(yearly, null)
            : new StoreProduct(monthly ?? string.Empty, BasePlanId: "yearly");
    }

    public Task OpenManageAsync(string productId) => _store.OpenManageAsync(productId);

    /// A product's plan rank, for deciding whether a store receipt is worth sending to Minovo. <c>0</c>
    /// means the product carries no tier. Products outside the app settings fall back to the
    /// catalogue.
    public int RankOfProduct(string productId)
    {
        var setting = _settings.GenerateAppSetting();

        // Configured IDs are checked before the catalogue, in Starter, Standard, Pro order, so an
        // ID shared by two tiers resolves to the lower one.
        if (productId == setting.MonthyStarterSubscriptionProductId || productId == setting.YearlyStarterSubscriptionProductId) return 1;
        if (productId == setting.MonthlyStandardSubscriptionProductId || productId == setting.YearlyStandardSubscriptionProductId) return 2;
        if (productId == setting.MontlyProSubscriptionProductId || productId == setting.YearlyProSubscriptionProductId) return 3;

        // An unknown product ranks 0. That sorts last in a restore, and PlanName turns it into the
        // generic "your plan".
        return GooglePlaySubscriptionCatalog.ProductIdToTierName.TryGetValue(productId, out var tier)
            ? PlanService.Rank(tier)
            : 0;
    }

    /// What to charge for each paid plan and period, exactly as the store will charge - so a locale's
    /// currency and tax line up with what the payment sheet will show. Only the store is asked.
    public async Task<IReadOnlyDictionary<string, string>> GetStorePricesAsync(IEnumerable<string> plans)
    {
        if (!_store.IsAvailable)
            return new Dictionary<string, string>();

        // Every plan must be a paid tier: ProductFor throws otherwise, and this runs outside the
        // try below. ToList forces that throw here. Distinct relies on record equality, so "p" and
        // "p" with base plan "yearly" stay two entries. Two plans give at most four products.
        var products = plans
            .SelectMany(p => new[] { ProductFor(p, BillingPeriod.Monthly), ProductFor(p, BillingPeriod.Yearly) })
            .Distinct()
            .ToList();

        try
        {
            return await _store.GetPricesAsync(products);
        }
        catch (Exception)
        {
            // Price is decoration. A failure here must never stop the screen from offering a buy.
            return new Dictionary<string, string>();
        }
    }

    /// <summary>
    /// Buys a plan and verifies it, reports a change the store deferred, and restores a purchase
    /// already owned. A store failure is reported as a failed payment rather than thrown.
    /// </summary>
    public async Task<PurchaseOutcome> BuyAsync(string plan, BillingPeriod period)
    {
        var product = ProductFor(plan, period);

        StorePurchase purchase;
        try
        {
            // The store gets the rank lookup as a callback rather than a reference to this
            // service.
            purchase = await _store.PurchaseAsync(product, RankOfProduct);
        }
        catch (Exception)
        {
            // Any exception becomes Failed, which the default branch reports with the generic
            // "weren't charged" message.
            purchase = new StorePurchase(StorePurchaseStatus.Failed, product.ProductId);
        }

        switch (purchase.Status)
        {
            case StorePurchaseStatus.Purchased:
                return await ConfirmAsync(purchase, plan);

            case StorePurchaseStatus.Deferred:
                // The store scheduled the change for the next renewal. Spell out that the old plan
                // runs out first.
                return new PurchaseOutcome(
                    PurchaseOutcomeKind.Scheduled,
                    Loc.T("Plan change scheduled"),
                    Loc.F("You keep your current plan until it renews, then {0} starts. You won't be charged twice.", plan));

            case StorePurchaseStatus.Pending:
                return new PurchaseOutcome(PurchaseOutcomeKind.Pending,
                    Loc.T("Payment pending"),
                    Loc.F("{0} is still waiting for your payment. {1} switches on as soon as it clears.", _store.StoreName, plan));

            case StorePurchaseStatus.Cancelled:
                return new PurchaseOutcome(PurchaseOutcomeKind.Cancelled, string.Empty, string.Empty);

            case StorePurchaseStatus.AlreadyOwned:
                // Only an Active restore is passed through. Any other result, including the
                // other-account one, is replaced by "Already on this plan".
                var restored = await RestoreAsync();
                return restored.Kind == PurchaseOutcomeKind.Active
                    ? restored
                    : new PurchaseOutcome(PurchaseOutcomeKind.Failed,
                        Loc.T("Already on this plan"),
                        Loc.F("You already have this plan on {0}. It renews by itself.", _store.StoreName));

            // Covers Failed, ProductUnavailable, StoreUnavailable and any status not named above.
            // NoStoreBilling always lands here as StoreUnavailable.
            default:
                return new PurchaseOutcome(PurchaseOutcomeKind.Failed,
                    Loc.T("Payment didn't go through"),
                    purchase.Status == StorePurchaseStatus.ProductUnavailable
                        ? Loc.T("This plan isn't available in your country's store right now. Please try again later.")
                        : purchase.Status == StorePurchaseStatus.StoreUnavailable
                            ? Loc.F("{0} isn't available right now. Check your connection and try again.", _store.StoreName)
                            : Loc.T("Something went wrong and you weren't charged. Please try again."));
        }
    }

    /// <summary>
    /// Re-reads what this install already owns and sends it to Minovo, highest plan first, until one
    /// receipt switches a plan on.
    /// </summary>
    public async Task<PurchaseOutcome> RestoreAsync()
    {
        IReadOnlyList<StorePurchase> owned;
        try
        {
            owned = await _store.GetOwnedAsync();
        }
        catch (Exception)
        {
            // A store failure reads as owning nothing, so the user sees "Nothing to restore"
            // rather than an exception.
            owned = [];
        }

        // Receipts without a token are dropped here, and ConfirmAsync's PurchaseToken! relies on
        // that. The sort is stable, so equal ranks keep the store's order.
        var active = owned
            .Where(p => p.Status == StorePurchaseStatus.Purchased && !string.IsNullOrEmpty(p.PurchaseToken))
            // The highest plan first, so an account holding more than one still ends up right.
            .OrderByDescending(p => RankOfProduct(p.ProductId))
            .ToList();

        if (active.Count == 0)
        {
            return new PurchaseOutcome(PurchaseOutcomeKind.Failed,
                Loc.T("Nothing to restore"),
                Loc.F("This {0} account has no active Minovo plan. If you paid on the website, sign in with the same account and it's already there.", _store.StoreName));
        }

        // A receipt that belongs to another account is reported as such when no other receipt
        // switches a plan on.
        PurchaseOutcome? otherAccount = null;

        foreach (var purchase in active)
        {
            var plan = PlanName(RankOfProduct(purchase.ProductId));
            // Each call may verify twice and always invalidates the cached plan.
            var outcome = await ConfirmAsync(purchase, plan);
            if (outcome.Kind == PurchaseOutcomeKind.Active)
                return outcome with { Title = Loc.T("Plan restored") };

            // This must match, character for character, the server message ConfirmAsync checks. If
            // several receipts belong to other accounts, the last one is reported.
            if (outcome.Message == "This Google Play purchase belongs to another Minovo account. Sign in with that account to use the plan.")
                otherAccount = outcome;
        }

        // Also reached when every receipt came back NotConfirmedYet or failed for another reason.
        return otherAccount ?? new PurchaseOutcome(PurchaseOutcomeKind.NotConfirmedYet,
            Loc.T("Couldn't restore yet"),
            Loc.T("We found your plan but couldn't reach Minovo to switch it on. Check your connection and try again."));
    }

    /// <summary>
    /// Runs after sign-in: if Google Play holds a higher plan than the account in Minovo, or the
    /// account's plan was not paid on Google Play, the receipt is sent to the server - quietly.
    /// </summary>
    public async Task ReconcileAsync()
    {
        if (!_store.IsAvailable || !_session.IsSignedIn)
            return;

        try
        {
            // What the store says, set beside what the account says.
            var current = await _plans.GetCurrentAsync();
            // Both reads are inside the try, so any failure here or in a verify silently abandons
            // the remaining receipts.
            var owned = await _store.GetOwnedAsync();

            var active = owned
                .Where(p => p.Status == StorePurchaseStatus.Purchased && !string.IsNullOrEmpty(p.PurchaseToken))
                .ToList();

            foreach (var purchase in active)
            {
                // Only a plan the store holds that the account does not is worth the round trip.
                var rank = RankOfProduct(purchase.ProductId);
                // Example: the account is on Standard paid on Play (rank 2). A Pro receipt (3) is
                // sent and a Starter one (1) is skipped. If the account is missing or was not paid
                // on Play, every receipt is sent whatever its rank.
                var storeIsAhead = current is null
                    || !current.PaidOnGooglePlay
                    || PlanService.Rank(current.Name) < rank;

                if (!storeIsAhead)
                    continue;

                // Silent: this runs on every sign-in, so a receipt the server refuses must not read
                // as a failed purchase.
                await _subscriptions.VerifyGooglePlaySubscription(purchase.ProductId, purchase.PurchaseToken!);
                // Invalidated after each verify, so the next read of the current plan refetches
                // it.
                _plans.Invalidate();
            }
        }
        catch (Exception)
        {
            // Restoring is best-effort; it must never block a sign-in.
        }
    }

    /// <summary>
    /// Sends a receipt to Minovo and reports the result. Shared by a fresh buy and a restore, so the
    /// two cannot drift.
    /// </summary>
    private async Task<PurchaseOutcome> ConfirmAsync(StorePurchase purchase, string plan)
    {
        var verified = false;

        // The session's cached token may have been minted before the verify rewrote the account's
        // subscription. One retry after renewing it covers that without turning a real failure
        // into a loop.
        for (var attempt = 0; attempt < 2 && !verified; attempt++)
        {
            try
            {
                var response = await _subscriptions.VerifyGooglePlaySubscription(purchase.ProductId, purchase.PurchaseToken!);

                // A receipt already linked to another account is a real answer, not a fault: showing
                // "not confirmed yet" for it would be a loop the user cannot get out of.
                if (response?.ResponseMessage == "This Google Play purchase belongs to another Minovo account. Sign in with that account to use the plan.")
                {
                    return new PurchaseOutcome(PurchaseOutcomeKind.Failed,
                        Loc.T("Another account's plan"), response.ResponseMessage);
                }

                // Both the response code and IsVerified must hold. A null response or null body
                // counts as unverified.
                verified = response?.ResponseCode == "00"
                        && response.Response?.IsVerified == true;

                if (!verified && attempt == 0 && !await _session.RenewApiTokenAsync())
                    break;
            }
            catch (Exception)
            {
                // best-effort
            }
        }

        // Invalidated whether or not the receipt verified, so the plan shown is refetched either
        // way.
        _plans.Invalidate();

        return verified
            ? new PurchaseOutcome(PurchaseOutcomeKind.Active,
                Loc.F("You're on {0}", plan),
                Loc.F("Thanks! {0} is on now. Every paper it includes is open.", plan))
            : new PurchaseOutcome(PurchaseOutcomeKind.NotConfirmedYet,
                Loc.T("Payment received"),
                Loc.F("Your payment went through on {0}, but we couldn't switch {1} on just yet. It usually catches up in a few minutes - or tap Restore purchases.", _store.StoreName, plan));
    }

    /// <summary>
    /// Tier names stay untranslated. Only the fallback for rank 0 or any other rank is localized.
    /// </summary>
    private static string PlanName(int rank) => rank switch
    {
        1 => "Starter",
        2 => "Standard",
        3 => "Pro",
        _ => Loc.T("your plan"),
    };
}

/// A sellable unit. One of these, not a string - Play gives a product one or two base plans, and a
/// string key could not distinguish the two.
public sealed record StoreProduct(string ProductId, string? BasePlanId)
{
    /// The product, plus its base plan when there is one.
    public string Key => BasePlanId is null ? ProductId : $"{ProductId}:{BasePlanId}";
}

/// What one store purchase came back as, in terms the billing code can act on without knowing which
/// store produced it.
public sealed record StorePurchase(
    StorePurchaseStatus Status,
    string ProductId,
    string? PurchaseToken = null);

/// <summary>
/// Used when the install has no store. StoreName reads as "the website" so the shared messages
/// still make sense, and purchases come back StoreUnavailable.
/// </summary>
public sealed class NoStoreBilling : IStoreBilling
{
    public bool IsAvailable => false;
    public string StoreName => Loc.T("the website");
    public Task<IReadOnlyDictionary<string, string>> GetPricesAsync(IReadOnlyList<StoreProduct> products) =>
        Task.FromResult<IReadOnlyDictionary<string, string>>(new Dictionary<string, string>());
    public Task<StorePurchase> PurchaseAsync(StoreProduct product, Func<string, int> rankOf) =>
        Task.FromResult(new StorePurchase(StorePurchaseStatus.StoreUnavailable, product.ProductId));
    public Task<IReadOnlyList<StorePurchase>> GetOwnedAsync() => Task.FromResult<IReadOnlyList<StorePurchase>>(Array.Empty<StorePurchase>());
    public Task OpenManageAsync(string productId) => Task.CompletedTask;
}

/// <summary>
/// Opening and managing do nothing, and IsAvailable is false so callers can hide the option.
/// </summary>
public sealed class NoWebCheckout : IWebCheckout
{
    public bool IsAvailable => false;
    public Task OpenAsync(string plan, BillingPeriod period) => Task.CompletedTask;
    public Task OpenManageAsync() => Task.CompletedTask;
}

/// <summary>
/// Opens the web portal in the system browser. The portal owns checkout and the subscription
/// history.
/// </summary>
public sealed class PortalCheckout : IWebCheckout
{
    public const string Portal = "https://portal.studyplans.example";

    private readonly IPlatformInfo _platform;

    public PortalCheckout(IPlatformInfo platform)
    {
        _platform = platform;
    }

    public bool IsAvailable => true;

    public Task OpenAsync(string plan, BillingPeriod period)
    {
        // The plan is escaped because it comes from the caller. Any period other than Yearly is
        // sent as monthly.
        var portal = new Uri($"{Portal}/subscription?plan={Uri.EscapeDataString(plan)}&period={(period == BillingPeriod.Yearly ? "yearly" : "monthly")}&from=app");

        return _platform.OpenBrowserAsync(portal);
    }

    public Task OpenManageAsync() => _platform.OpenBrowserAsync(new Uri($"{Portal}/subscriptionHistory"));
}
