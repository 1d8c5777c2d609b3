/*
 * Tests plans and billing on a running headless app: the plan cards and prices, the web checkout
 * opened through a recording Browser, and the payment check that runs when the window is activated
 * again. It also covers plan feedback, the paywall prompts and PlanService's rules. Services are
 * swapped through With, which rebuilds the app's container with one extra singleton. The server
 * store is edited directly to grant, change or clear subscriptions, and PlanService keeps the
 * current plan cached until Invalidate is called.
 */
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.VisualTree;
using GalneZo.AppCore.Abstractions;
using GalneZo.AppCore.Billing;
using GalneZo.AppCore.Services;
using GalneZo.AppCore.ViewModels;
using GalneZo.Desktop;
using GalneZo.Desktop.Services;
using Microsoft.Extensions.DependencyInjection;

namespace GalneZo.Tests;

/// <summary>Plans, the web checkout, the payment check, plan feedback and the paywall prompts.</summary>
public class PlansJobTests
{
    /// <summary>
    /// The server-store user id of the account that SignInAsync signs in, as the paid-account test
    /// shows by granting to it before signing in.
    /// </summary>
    private const int Ada = 1;

    /// <summary>The desktop's own platform, except that links it would hand to the browser are kept here.</summary>
    private sealed class Browser : IPlatformInfo
    {
        /// <summary>
        /// Passes everything on to the real PlatformInfo, except OpenBrowserAsync, which records
        /// the URI in Opened and launches nothing, so tests can compare exact checkout and portal
        /// links.
        /// </summary>
        private readonly PlatformInfo _real = new();
        public List<string> Opened { get; } = new();
        public AppPlatform Platform => _real.Platform;
        public bool IsOnline => _real.IsOnline;
        public string TimeZoneId => _real.TimeZoneId;
        public string AppVersion => _real.AppVersion;
        public Task OpenBrowserAsync(Uri uri) { Opened.Add(uri.ToString()); return Task.CompletedTask; }
        public Task<bool> ComposeEmailAsync(string to, string subject, string body) => _real.ComposeEmailAsync(to, subject, body);
    }

    /// <summary>A store that holds its answer about owned plans until the test lets it go.</summary>
    private sealed class SlowStore : IStoreBilling
    {
        /// <summary>
        /// GetOwnedAsync sets Asked and returns this source's task, which stays pending until the
        /// test calls SetResult. Prices come back empty and PurchaseAsync throws, so only the
        /// ownership query can be used.
        /// </summary>
        public TaskCompletionSource<IReadOnlyList<StorePurchase>> Owned { get; } = new();
        public bool IsAvailable => true;
        public string StoreName => "Store";
        public Task<IReadOnlyDictionary<string, string>> GetPricesAsync(IReadOnlyList<StoreProduct> products) =>
            Task.FromResult<IReadOnlyDictionary<string, string>>(new Dictionary<string, string>());
        public Task<StorePurchase> PurchaseAsync(StoreProduct product, Func<string, int> rankOf) => throw new NotSupportedException();
        public bool Asked { get; private set; }
        public Task<IReadOnlyList<StorePurchase>> GetOwnedAsync() { Asked = true; return Owned.Task; }
        public Task OpenManageAsync(string productId) => Task.CompletedTask;
    }

    /// <summary>
    /// Builds the app's normal container for the given settings store and then adds the service as
    /// a singleton. For a single-service request, Microsoft's container resolves the last
    /// registration, which is how this one replaces the default.
    /// </summary>
    private static Func<SettingsStore, IServiceProvider> With<T>(T service) where T : class =>
        s => App.ConfigureServices(new ServiceCollection(), s).AddSingleton(service).BuildServiceProvider();

    /// <summary>The window loses and regains activation, as when the user comes back from the browser.</summary>
    private static void ComeBack(RunningApp app)
    {
        // Hiding and showing before Activate makes the activation a real return to the window; the
        // tests below rely on it to trigger the payment check.
        app.Window.Hide();
        app.Window.Show();
        app.Window.Activate();
    }

    /// <summary>
    /// Walks the three ways into Plans. From Me, it shows monthly prices, then yearly ones after
    /// ShowYearlyCommand. From locked paper 103, it shows the needed plan first with its badge and
    /// headline. From a result, it arrives through the upsell after a submit.
    /// </summary>
    [AvaloniaFact]
    public async Task Plans_opens_from_me_a_papers_gate_and_a_result_with_cards_prices_and_the_reason()
    {
        await using var app = await RunningApp.StartAsync();
        await app.SignInAsync();
        await app.Nav.GoToTabAsync("me");
        await (await app.PageAsync<MeViewModel>()).OpenPlansCommand.ExecuteAsync(null);
        var plans = await app.PageAsync<PlansViewModel>();
        Assert.Equal(["Starter $2", "Standard $5", "Pro $15"], plans.Plans.Select(p => $"{p.Name} {p.PriceText}"));
        Assert.Equal("Every Standard paper, full mocks included.", plans.Plans[1].Description);
        Assert.Equal("Most papers for the price", plans.Plans[1].Badge);
        Assert.False(plans.HasPlan || plans.HasIntro);
        plans.ShowYearlyCommand.Execute(null);
        Assert.Equal(["$20", "$50", "$150"], plans.Plans.Select(p => p.PriceText));
        // Here each yearly price is ten times the monthly one ($2 becomes $20), and every card
        // reads "/ year" with the same saving text and the Choose action.
        Assert.All(plans.Plans, p => Assert.Equal(("/ year", "2 months free", PlanAction.Choose), (p.PeriodText, p.SavingText, p.Action)));

        await (await app.PaperAsync(103)).SeePlansCommand.ExecuteAsync(null);
        plans = await app.PageAsync<PlansViewModel>();
        // Opened from paper 103, the plan that paper needs comes first and is badged as including
        // it.
        Assert.Equal(("Standard", "Includes this paper"), (plans.Plans[0].Name, plans.Plans[0].Badge));
        await app.UntilAsync(() => app.Shows("IELTS Academic Full Mock is in Standard"));

        await (await app.PaperAsync(102)).StartCommand.ExecuteAsync(null);
        await app.UntilAsync(() => app.Page is ExamScreenViewModel { IsRunning: true });
        var screen = (ExamScreenViewModel)app.Page!;
        await screen.PickCommand.ExecuteAsync(screen.Choices[0]);
        // Submit is started but not awaited: its confirm is answered first, and the test waits for
        // a finished screen with an upsell before awaiting it.
        var submit = screen.SubmitCommand.ExecuteAsync(null);
        await app.AnswerAsync();
        await app.UntilAsync(() => screen is { IsDone: true, HasUpsell: true });
        var dialogs = app.Get<Dialogs>();
        // A dialog may or may not still be open at this point, so it is cancelled only when one
        // is.
        if (dialogs.IsOpen) dialogs.CancelCommand.Execute(null);
        await submit;
        await screen.SeePlansCommand.ExecuteAsync(null);
        await app.PageAsync<PlansViewModel>();
        await app.UntilAsync(() => app.Shows("Want every paper in IELTS?"));
    }

    [AvaloniaFact]
    public async Task A_pick_opens_the_web_checkout_and_the_return_checks_the_payment()
    {
        var browser = new Browser();
        await using var app = await RunningApp.StartAsync(services: With<IPlatformInfo>(browser));
        await app.SignInAsync();
        var paper = await app.PaperAsync(103);
        await paper.SeePlansCommand.ExecuteAsync(null);
        var plans = await app.PageAsync<PlansViewModel>();
        plans.ShowYearlyCommand.Execute(null);

        // Picking Standard while yearly is shown opens the website checkout with plan, period and
        // an app marker in its query, and leaves the page waiting for payment.
        await plans.PickCommand.ExecuteAsync(plans.Plans.Single(p => p.Name == "Standard"));
        Assert.Equal(["https://portal.studyplans.example/subscription?plan=Standard&period=yearly&from=app"], browser.Opened);
        Assert.True(plans.IsWaitingForWebPayment);

        // Unpaid: the page keeps waiting, Free stays, nothing is recorded and the paper stays locked.
        var checkedAgain = false;
        // The |= makes checkedAgain turn true the first time IsBusy turns on and stay true, so the
        // wait below needs a check that has both started and finished.
        plans.PropertyChanged += (_, e) => checkedAgain |= e.PropertyName == nameof(plans.IsBusy) && plans.IsBusy;
        ComeBack(app);
        await app.UntilAsync(() => checkedAgain && !plans.IsBusy);
        Assert.True(plans.IsWaitingForWebPayment && !plans.HasPlan);
        Assert.Empty(app.Server.Store.Purchases);
        await app.Nav.GoBackAsync();
        // The wait needs the paper to be the current page again and still locked.
        await app.UntilAsync(() => app.Page == paper && paper.PlanIsLocked);

        // Paid (by the test's own grant): coming back finds the plan and records where it was bought from.
        await paper.StartCommand.ExecuteAsync(null);
        // On a locked paper, the first Start only shows the locked message; the second opens
        // Plans.
        Assert.True(paper.HasLockedMessage);
        await paper.StartCommand.ExecuteAsync(null);
        plans = await app.PageAsync<PlansViewModel>();
        plans.ShowYearlyCommand.Execute(null);
        await plans.PickCommand.ExecuteAsync(plans.Plans.Single(p => p.Name == "Standard"));
        // The plan is granted on the server while the page is waiting, so the next activation's
        // check finds it.
        app.Server.Store.GrantPlan(Ada, "Standard");
        ComeBack(app);
        Assert.Equal("Your Standard plan is active. Thank you!", await app.AnswerAsync());
        var bought = Assert.Single(app.Server.Store.Purchases);
        // The recorded purchase holds the place the checkout started from, the plan, the period
        // and the store name used for website payments.
        Assert.Equal(("locked-paper", "Standard", "yearly", "thewebsite"), (bought.Source, bought.Plan, bought.Period, bought.Store));
        Assert.False(plans.IsWaitingForWebPayment);

        // Back on the paper, it now opens.
        await plans.CloseCommand.ExecuteAsync(null);
        // Closing Plans returns to the paper, which now shows the paper unlocked and offers "Start
        // paper".
        await app.UntilAsync(() => app.Page == paper && !paper.PlanIsLocked);
        Assert.Equal("Start paper", paper.StartText);
        await paper.StartCommand.ExecuteAsync(null);
        await app.UntilAsync(() => app.Page is ExamScreenViewModel { IsRunning: true });
    }

    /// <summary>
    /// A renewing subscription paid through another platform shows Manage on its card. Picking it
    /// opens the portal's subscription history instead of a checkout, and the current text mentions
    /// the renewal.
    /// </summary>
    [AvaloniaFact]
    public async Task Manage_on_a_renewing_plan_opens_the_portal()
    {
        var browser = new Browser();
        await using var app = await RunningApp.StartAsync(services: With<IPlatformInfo>(browser));
        app.Server.Store.GrantPlan(Ada, "Standard");
        app.Server.Store.SubscriptionsOf(Ada).Single().PaymentPlatform = "GooglePlay";
        await app.SignInAsync();
        await app.Nav.GoToAsync("plans");
        var plans = await app.PageAsync<PlansViewModel>();

        var mine = plans.Plans.Single(p => p.Name == "Standard");
        Assert.Equal((PlanAction.Manage, "Manage in the website"), (mine.Action, mine.ActionText));
        await plans.PickCommand.ExecuteAsync(mine);
        Assert.Equal(["https://portal.studyplans.example/subscriptionHistory"], browser.Opened);
        Assert.StartsWith("You're on Standard. It renews on", plans.CurrentText);
    }

    /// <summary>
    /// The "The price" reason button is looked up in the visual tree once it is visible, then
    /// brought into view and laid out before the click. The feedback sent is stored with the
    /// account id and the reason key Price, and the page swaps its form for the thanks.
    /// </summary>
    [AvaloniaFact]
    public async Task A_not_now_reason_is_sent_and_thanked_for()
    {
        await using var app = await RunningApp.StartAsync();
        await app.SignInAsync();
        await app.Nav.GoToAsync("plans");
        var plans = await app.PageAsync<PlansViewModel>();
        Button? price = null;
        // The assignment inside the lambda keeps the found button for use after the wait.
        await app.UntilAsync(() => (price = app.Window.GetVisualDescendants().OfType<Button>()
            .FirstOrDefault(b => b.Content as string == "The price" && b.IsEffectivelyVisible)) is not null);
        price!.BringIntoView();
        app.Window.UpdateLayout();
        app.Click(price);

        await app.UntilAsync(() => plans.ShowFeedbackThanks && !plans.ShowFeedback);
        var sent = Assert.Single(app.Server.Store.Feedback);
        Assert.Equal((Ada, "Price"), (sent.UserId, sent.Reason));
    }

    /// <summary>
    /// With Standard granted before sign-in, Me shows the plan with an "Until" line. Plans marks
    /// Starter and Standard as included, badges the held one and offers Pro as an upgrade; one
    /// payment is listed and the reason form is hidden.
    /// </summary>
    [AvaloniaFact]
    public async Task A_paid_account_sees_its_plan_on_me_and_plans_and_its_papers_open()
    {
        await using var app = await RunningApp.StartAsync();
        app.Server.Store.GrantPlan(Ada, "Standard");
        await app.SignInAsync();
        await app.Nav.GoToTabAsync("me");
        var me = await app.PageAsync<MeViewModel>();
        await app.UntilAsync(() => me.PlanText == "Standard" && me.PlanSubText.StartsWith("Until "));

        await me.OpenPlansCommand.ExecuteAsync(null);
        var plans = await app.PageAsync<PlansViewModel>();
        Assert.StartsWith("You're on Standard until", plans.CurrentText);
        Assert.Equal(["Starter Included", "Standard Included Your plan", "Pro Upgrade"],
            plans.Plans.Select(p => $"{p.Name} {p.Action} {p.Badge}".Trim()));
        Assert.Equal("Standard", Assert.Single(plans.Payments).Plan);
        Assert.False(plans.ShowFeedback);

        // Standard opens the Standard paper; the Pro paper stays behind the gate.
        Assert.True((await app.PaperAsync(104)).PlanIsLocked);
        var paper = await app.PaperAsync(103);
        Assert.False(paper.PlanIsLocked);
        await paper.StartCommand.ExecuteAsync(null);
        await app.UntilAsync(() => app.Page is ExamScreenViewModel { IsRunning: true });
        Assert.Contains(app.Server.Store.Sessions, s => s.ExaminationId == 103);
    }

    /// <summary>
    /// A restart with kept data and a store whose answer about owned plans is held open shows that
    /// the store is asked at start and that home comes up without waiting for the answer.
    /// </summary>
    [AvaloniaFact]
    public async Task The_start_reconciles_with_the_store_in_the_background()
    {
        await using var first = await RunningApp.StartAsync();
        await first.SignInAsync();
        var store = new SlowStore();

        var again = await RunningApp.StartAsync(first.Server, keepData: true, services: With<IStoreBilling>(store));

        // The store is asked, and home is up while it has not answered yet.
        await again.UntilAsync(() => store.Asked);
        Assert.Equal("home", again.Nav.Section);
        // Releasing the pending answer lets the background work finish before the app is disposed.
        store.Owned.SetResult([]);
    }

    /// <summary>
    /// After the first sign-in, the home tab opens Plans once, and after closing it, home shows
    /// signed in. A restart on kept data finds the welcome already taken, so TakeWelcomeAsync
    /// returns false.
    /// </summary>
    [AvaloniaFact]
    public async Task The_first_sign_in_opens_plans_once_per_install()
    {
        await using var app = await RunningApp.StartAsync();
        await app.Nav.GoToTabAsync("home");
        await app.PageAsync<HomeViewModel>();
        await app.SignInAsync();
        await app.Nav.GoToTabAsync("home");
        await (await app.PageAsync<PlansViewModel>()).CloseCommand.ExecuteAsync(null);
        Assert.True((await app.PageAsync<HomeViewModel>()).IsSignedIn);

        var again = await RunningApp.StartAsync(app.Server, keepData: true);
        await again.PageAsync<HomeViewModel>();
        Assert.False(await again.Get<PaywallPrompts>().TakeWelcomeAsync());
    }

    /// <summary>
    /// A guest gets neither prompt. With a plan held at sign-in, neither prompt is offered.
    /// </summary>
    [AvaloniaFact]
    public async Task Paywall_prompts_offer_plans_only_to_signed_in_free_learners_and_welcome_once()
    {
        await using var app = await RunningApp.StartAsync();
        var prompts = app.Get<PaywallPrompts>();
        Assert.False(await prompts.TakeWelcomeAsync());
        Assert.False(await prompts.ShowAfterResultAsync());

        // A learner who has a plan when the welcome would come never gets it, even once the plan is gone.
        app.Server.Store.GrantPlan(Ada, "Starter");
        await app.SignInAsync();
        Assert.False(await prompts.ShowAfterResultAsync());
        Assert.False(await prompts.TakeWelcomeAsync());
        app.Server.Store.SubscriptionsOf(Ada).Clear();
        // Invalidate makes PlanService drop its cached plan; without it, the post-result prompt
        // would still see Starter and stay off.
        app.Get<PlanService>().Invalidate();
        Assert.False(await prompts.TakeWelcomeAsync());
        Assert.True(await prompts.ShowAfterResultAsync());
    }

    [AvaloniaFact]
    public async Task The_current_plan_is_the_last_subscription_while_it_runs_and_is_read_again_only_on_invalidate()
    {
        await using var app = await RunningApp.StartAsync();
        await app.SignInAsync();
        var plans = app.Get<PlanService>();
        var rows = app.Server.Store.SubscriptionsOf(Ada);
        // Current invalidates before each read, while the bare GetCurrentAsync calls show the
        // cached value: after GrantPlan, the cached null remains until Invalidate.
        async Task<string?> Current() { plans.Invalidate(); return (await plans.GetCurrentAsync())?.Name; }

        Assert.Null(await plans.GetCurrentAsync());
        app.Server.Store.GrantPlan(Ada, "Pro");
        Assert.Null(await plans.GetCurrentAsync());
        Assert.Equal("Pro", await Current());

        // The newer subscription counts, even a smaller or lapsed one.
        app.Server.Store.GrantPlan(Ada, "Starter");
        // Dating the Starter row one second after the first row makes it the newer subscription,
        // so it wins over Pro.
        rows[^1].SubscriptionDate = rows[0].SubscriptionDate.AddSeconds(1);
        Assert.Equal("Starter", await Current());
        // An expiry a minute ago gives no plan at all rather than a fall back to the older Pro
        // row.
        rows[^1].ExpiryDate = DateTime.UtcNow.AddMinutes(-1);
        Assert.Null(await Current());

        rows[^1].ExpiryDate = DateTime.UtcNow.AddDays(1);
        // An empty PaymentPlatform also gives no plan, even with a future expiry.
        rows[^1].PaymentPlatform = "";
        Assert.Null(await Current());

        // A plan missing from the catalogue is named by its store product.
        rows[^1].SubscriptionsId = 99;
        rows[^1].PaymentPlatform = "aestandardsub";
        Assert.Equal("Standard", await Current());

        // After sign-out, GetCurrentAsync returns null without an Invalidate call, so the cached
        // plan does not outlive the session.
        await app.Get<SessionService>().SignOutAsync();
        Assert.Null(await plans.GetCurrentAsync());
    }

    /// <summary>
    /// Covers compares ranks regardless of case: no plan doesn't cover Standard, Starter ranks
    /// below it, "pro" ranks above it, an unknown held name doesn't cover even Starter, and when
    /// nothing is needed even no plan passes.
    /// </summary>
    [Theory]
    [InlineData(null, "Standard", false)]
    [InlineData("Starter", "Standard", false)]
    [InlineData("pro", "Standard", true)]
    [InlineData("Gold", "Starter", false)]
    [InlineData(null, null, true)]
    public void The_gate_lets_a_plan_through_only_up_to_its_rank(string? held, string? needed, bool covers)
        => Assert.Equal(covers, PlanService.Covers(held, needed));
}
