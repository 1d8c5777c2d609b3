/*
 * Picks the first screen at cold start and then releases any deep link that arrived meanwhile. It
 * restores the session and, if signed in, syncs the exam catalog. A signed-in user, a seen welcome
 * screen or a pending link goes to the home tab, and anything else resets to welcome. Only after
 * that navigation does DeepLinkRouter.ReadyAsync let a captured link play. Update checks,
 * feature-flag refresh and billing reconciliation are then started without waiting for them.
 */
using GalneZo.AppCore.Abstractions;
using GalneZo.AppCore.Services;
using GalneZo.AppCore.Billing;
using GalneZo.Client.Services.Interface.MauiServices;
namespace GalneZo.AppCore.ViewModels;

/// <summary>Decides the first screen. A deep link delivered at cold start
/// waits here until the destination is decided.</summary>
public sealed class StartupViewModel : ViewModelBase
{
    private readonly SessionService _session;
    private readonly ExamCatalog _catalog;
    private readonly IMauiSettingsService _settings;
    private readonly INavigator _nav;
    private readonly DeepLinkRouter _links;
    private readonly IAppUpdates _updates;
    private readonly BillingService _billing;
    private readonly FeatureFlags _features;

    public StartupViewModel(SessionService session, ExamCatalog catalog,
                            IMauiSettingsService settings, INavigator nav,
                            DeepLinkRouter links, IAppUpdates updates,
                            BillingService billing,
                            FeatureFlags? features = null)
    {
        // features defaults to null, so later uses go through the null-conditional operator.
        _features = features!;
        _links = links;
        _updates = updates;
        _billing = billing;
        _session = session;
        _catalog = catalog;
        _settings = settings;
        _nav = nav;
    }

    public override async Task OnAppearingAsync()
    {
        var signedIn = await _session.RestoreAsync();
        if (signedIn)
            await _catalog.SyncPreparingForAsync();

        // Defaults to false when the welcome flag was never stored.
        var welcomeSeen = await _settings.Get<bool>(WelcomeViewModel.SeenKey, false);

        // A pending deep link skips welcome even for a signed-out first launch, so the link plays
        // on top of home instead of the welcome screen.
        if (signedIn || welcomeSeen || _links.HasPending)
            await _nav.GoToTabAsync("home");
        else
            await _nav.ResetToAsync("welcome");

        // Must come after the navigation above, otherwise the link would open before or underneath
        // the first screen.
        await _links.ReadyAsync();   // a captured deep link plays now
        _updates.CheckAsync();       // background, never blocks the first screen
        _ = _features?.RefreshAsync(force: true);  // background
        // Reconciliation runs only for a restored session; its task is discarded, like the feature
        // refresh.
        if (signedIn)                // background
            _ = _billing.ReconcileAsync();
    }
}
