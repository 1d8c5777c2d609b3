using GalneZo.Client.Services.Interface.MauiServices;

namespace GalneZo.AppCore.Services;

/// <summary>
/// The upsell, in its two places: once at welcome, and on the result of a past
/// paper. Each is an offer, never a block.
/// </summary>
public sealed class PaywallPrompts
{
	private const string WelcomeShownKey = "paywall.welcomeShown";

	private readonly IMauiSettingsService _settings;
	private readonly SessionService _session;
	private readonly PlanService _plans;
	private readonly FeatureFlags _features;

	public PaywallPrompts(IMauiSettingsService settings, SessionService session, PlanService plans, FeatureFlags features = null)
	{
		_features = features;
		_settings = settings;
		_session = session;
		_plans = plans;
	}

	/// <summary>Turns the welcome offer off.</summary>
	public static bool WelcomeOff { get; set; }

	/// <summary>
	/// True once per install, for a signed-in learner with no current plan —
	/// the moment to say what's in the app while it's open.
	/// </summary>
	public async Task<bool> TakeWelcomeAsync()
	{
		// No FeatureFlags counts as on.
		if (WelcomeOff || _features?.IsOn("paywall-welcome") == false || !_session.IsSignedIn ||
		    await _settings.Get(WelcomeShownKey, false)) return false;

		var plan = await _plans.GetCurrentAsync();
		// Marked shown before the result is known, so a learner who has a plan at this point never
		// gets the welcome later.
		await _settings.Save(WelcomeShownKey, true);
		return plan is null;
	}

	/// <summary>
	/// Whether finishing a past paper is worth an offer: only for a signed-in
	/// learner with no current plan.
	/// </summary>
	public async Task<bool> ShowAfterResultAsync()
		=> (_features?.IsOn("paywall-after-result") ?? true) && _session.IsSignedIn &&
		   await _plans.GetCurrentAsync() is null;
}
