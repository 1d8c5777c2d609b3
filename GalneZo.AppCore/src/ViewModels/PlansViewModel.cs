/*
 * Drives the subscription plans screen: it loads the plan catalog, the user's current plan and
 * store prices, then turns each plan into a card whose price, badge and button depend on the
 * billing period and on what the user already holds. ApplyParameters sets the entry source and the
 * highlighted plan before loading. LoadCoreAsync fills the shared state that Rebuild and Card
 * read, and that state must be in place before they run. Purchases go through the device store,
 * through a web checkout that is confirmed later by reloading, or are refused, and each confirmed
 * purchase is reported with its source. The screen also lists the user's payment history and
 * collects a one-tap reason from users without a plan.
 */
using System.Collections.ObjectModel;
using GalneZo.AppCore.Abstractions;
using GalneZo.AppCore.Billing;
using GalneZo.AppCore.Localization;
using GalneZo.AppCore.Services;
using GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;
using GalneZo.Domain.Constant;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;

namespace GalneZo.AppCore.ViewModels;

public sealed partial class PlansViewModel : ViewModelBase
{
    private readonly BillingService _billing;
    private readonly PlanService _plans;
    private readonly SessionService _session;
    private readonly GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService.ISubscriptionsCoreApiService _subscriptions;
    private readonly GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService.IOnboardingCoreApiService _onboarding;
    private readonly INavigator _nav;
    private readonly IDialogService _dialogs;
    private readonly TimeProvider _time;

    /// <summary>
    /// Display name, monthly price and plain-text description of each known plan, in rank order;
    /// Rebuild reorders a copy of it and never changes it.
    /// </summary>
    private List<(string Name, float Price, string Description)> _catalog = new();
    /// <summary>
    /// Null means the user is on Free; Card and the texts treat null as holding nothing.
    /// </summary>
    private CurrentPlan? _current;
    private readonly GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService.IPaywallCoreApiService? _paywall;

    public ObservableCollection<PlanCard> Plans { get; } = new();
    public ObservableCollection<PaymentRow> Payments { get; } = new();

    /// <summary>
    /// Where this paywall appeared - set when it's opened. Every purchase
    /// here records it, so we can see which screens convert.
    /// </summary>
    private string _source = "plans";
    private string? _highlight;
    private string? _paperName;
    private string? _examName;
    private readonly IWebCheckout _web;
    /// <summary>
    /// Name of the plan handed to the web checkout, so CheckPaymentAsync can report its purchase
    /// source once the plan shows up.
    /// </summary>
    private string? _waitingFor;

    [ObservableProperty]
    private bool _hasIntro;

    [ObservableProperty]
    private string _introTitle = string.Empty;

    [ObservableProperty]
    private string _introText = string.Empty;

    public override void ApplyParameters(IReadOnlyDictionary<string, object?> parameters)
    {
        // The source is only overwritten when a string is passed, so it otherwise keeps its
        // previous value, which starts as "plans"; the three values below are reset to null on
        // every call.
        if (parameters.TryGetValue("paywallSource", out var s) && s is string ss) _source = ss;
        _highlight = parameters.TryGetValue("paywallPlan", out var h) && h is string hs && hs.Length > 0 ? hs : null;
        _paperName = parameters.TryGetValue("paywallPaper", out var p) && p is string ps && ps.Length > 0 ? ps : null;
        _examName = parameters.TryGetValue("examBodyName", out var e) && e is string es && es.Length > 0 ? es : null;

        // The "locked-paper" case needs both the paper and the plan name. Without either it falls
        // to the default, so the intro is hidden.
        var (title, text) = _source switch
        {
            "onboarding" => (Loc.T("Welcome to Minovo Examination"),
                Loc.T("Free papers stay free - take them as often as you like. A plan opens every other paper. You can decide any time.")),
            "locked-paper" when _paperName is not null && _highlight is not null => (
                Loc.F("{0} is in {1}", _paperName, _highlight),
                Loc.F("Free papers stay free. {0} opens this paper and every other {1} paper.", _highlight, _highlight)),
            "after-result" => (_examName is not null
                ? Loc.F("Want every paper in {0}?", _examName) : Loc.T("Want every paper?"),
                Loc.T("Free papers stay free. A plan opens the rest, with explanations as you practise.")),
            _ => (string.Empty, string.Empty)
        };
        IntroTitle = title;
        IntroText = text;
        // Any source without its own wording yields an empty title, which hides the intro block.
        HasIntro = IntroTitle.Length > 0;
    }
    /// <summary>
    /// Store-formatted prices keyed by product key. They are replaced on each load, and Card falls
    /// back to a dollar figure for any key missing here.
    /// </summary>
    private IReadOnlyDictionary<string, string> _storePrices = new Dictionary<string, string>();

    public PlansViewModel(BillingService billing, PlanService plans, SessionService session,
        GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService.ISubscriptionsCoreApiService subscriptions,
        GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService.IOnboardingCoreApiService onboarding,
        INavigator nav, IDialogService dialogs, TimeProvider time,
        IPaywallCoreApiService? paywall = null,
        IWebCheckout? web = null)
    {
        _paywall = paywall;
        _web = web ?? new NoWebCheckout();
        _billing = billing;
        _plans = plans;
        _session = session;
        _subscriptions = subscriptions;
        _onboarding = onboarding;
        _nav = nav;
        _dialogs = dialogs;
        _time = time;
    }

    [ObservableProperty]
    private bool _isWaitingForWebPayment;

    /// <summary>
    /// Whether the web checkout can be offered - so non-store platforms
    /// see the buy buttons they would otherwise find disabled and silent.
    /// </summary>
    public bool CanBuy => StoreAvailable || _web.IsAvailable;

    [RelayCommand]
    private Task CheckPaymentAsync() => RunAsync(async () =>
    {
        // The plan name is captured before the reload because success is detected as a change of
        // plan name. A renewal of the same plan, or a reload that still finds no plan, shows no
        // alert and leaves the waiting state on.
        var before = _current?.Name;
        await ReloadAsync();
        if (_current is not null && !string.Equals(_current.Name, before, StringComparison.OrdinalIgnoreCase))
        {
            IsWaitingForWebPayment = false;
            // The source is recorded only here for web buys, because PickAsync cannot see the
            // outcome of a browser purchase.
            if (_waitingFor is not null) await RecordSourceAsync(_waitingFor);
            await _dialogs.AlertAsync(Loc.T("Plans"),
                Loc.F("Your {0} plan is active. Thank you!", _current.Name), "OK");
        }
    });

    /// <summary>
    /// Web buys happen in the browser; coming back to the app re-reads
    /// the plan so it appears without the user asking.
    /// </summary>
    public Task ReturnedAsync() => IsWaitingForWebPayment ? CheckPaymentAsync() : Task.CompletedTask;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsMonthly))]
    private bool _isYearly;

    /// <summary>
    /// Every card's price, period and saving label depend on the period, so switching it rebuilds
    /// the whole list.
    /// </summary>
    partial void OnIsYearlyChanged(bool value) => Rebuild();

    public bool IsMonthly => !IsYearly;

    [ObservableProperty]
    private string _currentText = Loc.T("You're on Free. Free papers stay free; a plan opens the rest.");

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(ShowFeedback))]
    private bool _hasPlan;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(ShowFeedback), nameof(ShowFeedbackThanks))]
    private bool _feedbackSaved;

    /// <summary>
    /// Stays hidden until a full load finishes, so the feedback prompt never flashes for a user
    /// whose plan has not been read yet.
    /// </summary>
    public bool ShowFeedback => Loaded && !HasPlan && !FeedbackSaved;

    public bool ShowFeedbackThanks => FeedbackSaved;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(ShowFeedback))]
    private bool _loaded;

    [ObservableProperty]
    private bool _hasPayments;

    [ObservableProperty]
    private string _howItWorksText = string.Empty;

    public IReadOnlyList<FeedbackChoice> FeedbackChoices { get; } = new[]
    {
        new FeedbackChoice("Price", Loc.T("The price")),
        new FeedbackChoice("NotSureGoodEnough", Loc.T("Not sure it's good enough")),
        new FeedbackChoice("PaymentMethod", Loc.T("Payment method")),
        new FeedbackChoice("JustLooking", Loc.T("Just looking")),
    };

    public bool StoreAvailable => _billing.StoreAvailable;
    public bool StoreUnavailable => !StoreAvailable;
    public string RestoreText => Loc.F("Restore {0} purchases", _billing.StoreName);
    public string CloseText => HasPlan ? "Close" : Loc.T("Continue free");

    /// <summary>
    /// Loads only while there are no cards, so coming back to a filled screen keeps what it has. A
    /// catalog that loaded empty is fetched again on every appearance.
    /// </summary>
    public override Task OnAppearingAsync() => Plans.Count == 0 ? LoadAsync() : Task.CompletedTask;

    [RelayCommand]
    private Task LoadAsync() => RunAsync(LoadCoreAsync,
        Loc.T("We couldn't load the plans. Check your connection and try again."));

    private async Task LoadCoreAsync()
    {
        var core = await _subscriptions.GetCoreSubscription();
        // Any response code other than the one checked here, or a null list, counts as failure.
        // The exception goes to RunAsync with the connection message above.
        if (core?.ResponseCode != "00" || core.Response is null)
            throw new InvalidOperationException(Loc.T("Plans unavailable"));

        // An unknown plan (ranks lowest) is dropped; the rest are ordered by rank.
        _catalog = core.Response
            .Where(p => PlanService.Rank(PlanWording.DisplayName(p.Name)) > 0)
            .OrderBy(p => PlanService.Rank(PlanWording.DisplayName(p.Name)))
            .Select(p => (Name: PlanWording.DisplayName(p.Name), p.Price, Description: Exam.StructuredAnswers.PlainText(p.Description)))
            .ToList();
        // The current plan must be known before Rebuild, since every card's action and badge
        // compare against it.
        _current = await _plans.GetCurrentAsync();

        var prices = await _billing.GetStorePricesAsync(_catalog.Select(c => c.Name));
        _storePrices = prices;

        HasPlan = _current is not null;
        // CloseText is computed from HasPlan and has no notifying attribute, so it is raised by
        // hand.
        OnPropertyChanged(nameof(CloseText));
        CurrentText = _current is null
            ? Loc.T("You're on Free. Free papers stay free; a plan opens the rest.")
            : _current.PaidOnGooglePlay
                ? Loc.F("You're on {0}. It renews on {1}.", _current.Name, Day(_current.ExpiryUtc))
                : Loc.F("You're on {0} until {1}.", _current.Name, Day(_current.ExpiryUtc));
        // Rebuild reads _catalog, _current and _storePrices, so it has to follow all three
        // assignments above.
        Rebuild();

        // The summary below shows plan names; the API names them by id.
        _names = core.Response.ToDictionary(p => p.Id, p => PlanWording.DisplayName(p.Name));
        // Payments need _names, so they load after it. Loaded is set last, and an exception
        // anywhere above leaves it at its previous value.
        await LoadPaymentsAsync();
        Loaded = true;
    }

    private Dictionary<int, string> _names = new();

    [RelayCommand]
    private void ShowMonthly() => IsYearly = false;

    [RelayCommand]
    private void ShowYearly() => IsYearly = true;

    [RelayCommand]
    private Task PickAsync(PlanCard? card)
    {
        // The Manage path below skips the sign-in check, because only a user who already holds a
        // plan gets that action.
        if (card is null) return Task.CompletedTask;

        // Already on it: the button takes you to where they pay. On a device
        // outside the store that's our own page.
        if (card.Action == PlanAction.Manage)
        {
            // Without the store, management goes to the web page if one exists and otherwise does
            // nothing. With the store, it uses this view model's own manage command.
            return !_billing.StoreAvailable
                ? (_web.IsAvailable ? _web.OpenManageAsync() : Task.CompletedTask)
                : OpenManageAsync();
        }

        return RunAsync(async () =>
        {
            // Nothing here until there's someone to attach the plan to.
            if (!_session.IsSignedIn)
            {
                await _nav.ShowModalAsync("signin", new Dictionary<string, object?>
                {
                    ["returnRoute"] = "plans"
                });
                // The sign-in modal is given "plans" as its return route, and no purchase starts
                // in this call.
                return;
            }

            // Web build: the system's own store isn't there, so the purchase
            // happens on our site and comes back when the server confirms it.
            if (!_billing.StoreAvailable && _web.IsAvailable)
            {
                _waitingFor = card.Name;
                await _web.OpenAsync(card.Name,
                    IsYearly ? BillingPeriod.Yearly : BillingPeriod.Monthly);
                // The flag is set only after the browser page has been opened. ReturnedAsync uses
                // it to decide whether to re-read the plan when the app regains focus.
                IsWaitingForWebPayment = true;
                return;
            }
            if (!_billing.StoreAvailable)
            {
                await _dialogs.AlertAsync("Plans",
                    Loc.T("Plans can't be bought in this version of the app yet. Free papers are all open."), "OK");
                return;
            }

            // The period comes from the toggle at the time of the tap, so the card the user saw
            // and the product bought share one period.
            var outcome = await _billing.BuyAsync(card.Name, IsYearly ? BillingPeriod.Yearly : BillingPeriod.Monthly);
            if (outcome.ShouldTell)
                await _dialogs.AlertAsync(outcome.Title, outcome.Message, "OK");

            // Bought or handed to the store is a real purchase to attribute;
            // "not confirmed yet" isn't one yet - its confirmation does the
            // recording when it lands, so recording it here too would
            // double-count the same sale.
            if (outcome.Kind is PurchaseOutcomeKind.Active or PurchaseOutcomeKind.Scheduled)
                await RecordSourceAsync(card.Name);

            // NotConfirmedYet is reloaded but not recorded. Any other outcome kind leaves the
            // screen as it was.
            if (outcome.Kind is PurchaseOutcomeKind.Active or PurchaseOutcomeKind.Scheduled
                || outcome.Kind == PurchaseOutcomeKind.NotConfirmedYet)
                await ReloadAsync();
        }, Loc.T("Something went wrong and you weren't charged. Please try again."));
    }

    private async Task RecordSourceAsync(string plan)
    {
        if (_paywall is null) return;
        try
        {
            // The store name has its spaces stripped, so a name like "App Store" is sent as
            // "AppStore". The period is read from the current toggle.
            await _paywall.RecordPurchase(new Domain.Models.DatabaseModels.PaywallModels.PurchaseSourceRequestModel
            {
                Source = _source,
                Plan = plan,
                Period = IsYearly ? "Yearly" : "Monthly",
                Store = _billing.StoreName.Replace(" ", "")
            });
        }
        catch
        {
            // Analytics only - never worth taking the paywall down over.
        }
    }

    [RelayCommand]
    private Task RestoreAsync() => RunAsync(async () =>
    {
        var outcome = await _billing.RestoreAsync();
        await _dialogs.AlertAsync(outcome.Title, outcome.Message, "OK");
        // Only an Active restore changes the plan, so other outcomes just show their message.
        if (outcome.Kind == PurchaseOutcomeKind.Active) await ReloadAsync();
    });

    [RelayCommand]
    private async Task OpenManageAsync() =>
        await _billing.OpenManageAsync(_current is null ? null : _billing.ProductFor(_current.Name, BillingPeriod.Monthly).ProductId);

    [RelayCommand]
    private async Task SendFeedbackAsync(FeedbackChoice? choice)
    {
        if (choice is null) return;
        // The saved flag holds whatever the server returns. A failure sets it false, so the
        // choices stay visible for another try.
        try { FeedbackSaved = await _onboarding.SavePlanFeedback(choice.Reason); }
        catch { FeedbackSaved = false; }
    }

    [RelayCommand]
    private Task CloseAsync() => _nav.GoBackAsync();

    private async Task ReloadAsync()
    {
        // The plan cache is cleared first so that LoadCoreAsync's GetCurrentAsync fetches the plan
        // again.
        _plans.Invalidate();
        await LoadCoreAsync();
    }

    private void Rebuild()
    {
        Plans.Clear();
        // Where the user came from decides what leads. From a locked paper the
        // plan that opens it leads.
        var ordered = _highlight is null ? _catalog : _catalog
            .OrderByDescending(c => string.Equals(c.Name, _highlight, StringComparison.OrdinalIgnoreCase))
            .ToList();

        foreach (var p in ordered)
            Plans.Add(Card(p.Name, p.Price, p.Description));

        // The text has three cases: store available, split by whether the current plan was paid
        // outside the store; a web checkout only; or no way to buy.
        HowItWorksText = _billing.StoreAvailable
            ? _current is not null && !_current.PaidOnGooglePlay
                ? Loc.F("Your {0} plan was paid outside {1} and ends on {2}. You can upgrade now; smaller plans open here when it ends.", _current.Name, _billing.StoreName, Day(_current.ExpiryUtc))
                : Loc.F("Plans renew by themselves through {0} until you cancel - cancel any time in {1}. Upgrades start straight away and you only pay the difference; a smaller plan starts when your current one renews.", _billing.StoreName, _billing.StoreName)
            : _web.IsAvailable
                ? Loc.T("Plans are paid on talvetra.com - card, bank transfer or mobile money, in your currency - and work in every Minovo app. They last for the month or year you pay for.")
                : Loc.T("Plans can't be bought in this version of the app yet.");
    }

    private PlanCard Card(string name, float monthlyPrice, string description)
    {
        // Without the store there is no product, so the price always falls back to the dollar
        // figure.
        var product = _billing.StoreAvailable ? _billing.ProductFor(name, IsYearly ? BillingPeriod.Yearly : BillingPeriod.Monthly) : null;
        // A yearly price is ten monthly prices. For example, 4.5 a month shows "$4.50 / month" and
        // "$45 / year", because whole amounts drop the decimals.
        var yearly = IsYearly ? monthlyPrice * 10 : monthlyPrice;
        var fallback = "$" + yearly.ToString(yearly % 1 == 0 ? "0" : "0.00", System.Globalization.CultureInfo.InvariantCulture);

        // A store price is used only when the store has one for this product's key.
        string price = product is not null && _storePrices.TryGetValue(product.Key, out var p) ? p : fallback;
        var saving = IsYearly ? Loc.T("2 months free") : null;

        // Plans rank on one scale, not as unrelated plans.
        var offered = PlanService.Rank(name);
        var held = PlanService.Rank(_current?.Name);

        PlanAction action; string? note = null;
        // Order matters here. No plan gives Choose. A higher rank gives Upgrade even when the
        // current plan was paid outside the store. An outside-paid plan then makes equal or lower
        // plans Included. Otherwise the same rank gives Manage and a lower rank gives Switch,
        // which starts at renewal.
        if (_current is null) action = PlanAction.Choose;
        else if (offered > held) action = PlanAction.Upgrade;
        else if (!_current.PaidOnGooglePlay)
        {
            // Time paid outside the store can't be bought again in the store.
            // It plays out first.
            action = PlanAction.Included;
            // The same rank reads as the user's own plan until its expiry, and a lower rank reads
            // as covered by the held plan.
            note = offered == held
                ? Loc.F("Your plan until {0}", Day(_current.ExpiryUtc))
                : Loc.F("Included in {0}", _current.Name);
        }
        // Same plan: the button manages it, so the user isn't asked to pay again.
        else if (offered == held) action = PlanAction.Manage;
        else { action = PlanAction.Switch; note = Loc.F("Starts {0}, when your current plan renews", Day(_current.ExpiryUtc)); }

        // Marks the held plan's rank whether its action is Manage or Included, so the held plan
        // never also gets the highlight badge.
        bool included = _current is not null && offered == held;
        bool preselected = _highlight is not null
            && string.Equals(name, _highlight, StringComparison.OrdinalIgnoreCase)
            && !included;
        // The popularity badge only appears with no highlight and no current plan, and only on the
        // rank-2 plan.
        bool popular = _highlight is null && _current is null && offered == 2;
        // Only one badge shows, chosen in this order: the user's plan, then the highlighted plan,
        // then the popular plan.
        var badge = included ? Loc.T("Your plan")
            : preselected ? Loc.T("Includes this paper")
            : popular ? Loc.T("Most papers for the price")
            : null;
        // Included cards get an empty button text, so they show no buy label.
        var buttonText = action switch
        {
            PlanAction.Choose => Loc.F("Choose {0}", name),
            PlanAction.Upgrade => Loc.F("Upgrade to {0}", name),
            PlanAction.Switch => Loc.F("Switch to {0}", name),
            PlanAction.Manage => Loc.F("Manage in {0}", _billing.StoreName),
            _ => string.Empty,
        };

        return new PlanCard(name, price, IsYearly ? "/ year" : "/ month", saving, description,
            badge, action, buttonText,
            action == PlanAction.Upgrade || popular || preselected, note);
    }
    private async Task LoadPaymentsAsync()
    {
        Payments.Clear();
        // A missing user or a non-numeric user id means no history can be fetched, so the section
        // is hidden.
        if (_session.User is null || !long.TryParse(_session.User.UserId, out var id))
        { HasPayments = false; return; }

        try
        {
            var response = await _subscriptions.GetUserSubscriptions(new Domain.Models.BaseModels.IDPayload { Id = id });
            var now = _time.GetUtcNow().UtcDateTime;
            // Only paid rows are listed, newest subscription first, capped at twelve. A null
            // response gives an empty list.
            foreach (var row in (response?.Response ?? new())
                .Where(r => r.isPaid)
                .OrderByDescending(r => r.SubscriptionDate)
                .Take(12))
            {
                // "Active" means it's covering you now - not merely once paid.
                var active = row.isActive && row.ExpiryDate > now;
                // A subscription id missing from _names shows the generic word "Plan". The dates
                // are joined into one range.
                Payments.Add(new PaymentRow(
                    _names.GetValueOrDefault(row.SubscriptionsId, Loc.T("Plan")),
                    Day(row.SubscriptionDate) + " – " + Day(row.ExpiryDate),
                    PaidWith(row.PaymentPlatform),
                    active ? Loc.T("Active") : Loc.T("Ended"), active));
            }
        }
        catch { /* An empty history is fine here; it isn't blocking. */ }
        // Computed after the try, so a failed fetch leaves whatever rows were added before the
        // failure.
        HasPayments = Payments.Count > 0;
    }

    /// <summary>
    /// "Paid through GooglePlay" reads as an error message to a learner.
    /// </summary>
    internal static string PaidWith(string? platform) => platform switch
    {
        null or "" => "—",
        var s when s.Contains("Google", StringComparison.OrdinalIgnoreCase) => Loc.T("Google Play"),
        var s when s.Contains("Microsoft", StringComparison.OrdinalIgnoreCase)
                || s.Contains("Windows", StringComparison.OrdinalIgnoreCase) => Loc.T("Microsoft Store"),
        var s when s.Contains("Apple", StringComparison.OrdinalIgnoreCase) => Loc.T("App Store"),
        var s when s.Contains("Flutter", StringComparison.OrdinalIgnoreCase) => Loc.T("Card or bank"),
        _ => platform
    };

    /// <summary>
    /// The date is formatted in the user's culture as day number, short month name and four-digit
    /// year, with no time.
    /// </summary>
    private static string Day(DateTime d) => d.ToString("d MMM yyyy", System.Globalization.CultureInfo.CurrentCulture);
}
