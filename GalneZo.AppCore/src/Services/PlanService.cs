using GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;
using GalneZo.Domain.Models.BaseModels;
using DtosPlanWording = GalneZo.Domain.Constant.PlanWording;

namespace GalneZo.AppCore.Services;

/// <summary>
/// Whether the learner is paid for, and for what, going by the user's last
/// stored subscription and its end date.
/// </summary>
public sealed class PlanService
{
	/// <summary>Cheapest to dearest. A rank, not a guarantee any given plan maps onto it.</summary>
	private static readonly string[] Order = ["Starter", "Standard", "Pro"];

	private readonly SessionService _session;
	private readonly ISubscriptionsCoreApiService _subscriptions;
	private CurrentPlan _current;
	private bool _loaded;

	public PlanService(SessionService session, ISubscriptionsCoreApiService subscriptions)
	{
		_session = session;
		_subscriptions = subscriptions;
		// A session change drops the cached plan so another user's plan isn't reused.
		_session.Changed += (_, _) => Invalidate();
	}

	public async Task<string> GetCurrentPlanAsync() => (await GetCurrentAsync())?.Name;

	public async Task<CurrentPlan> GetCurrentAsync()
	{
		// _loaded is separate from _current so "no plan" is cached too. Only Invalidate forces a
		// reload.
		if (_loaded) return _current;
		_current = await LoadAsync();
		_loaded = true;
		return _current;
	}

	public void Invalidate()
	{
		_loaded = false;
		_current = null;
	}

	/// <summary>The plan an attempt at the given tier needs.</summary>
	public static string RequiredPlan(long examinationTeirId) => DtosPlanWording.PlanForTier(examinationTeirId);

	/// <summary>Whether the current plan reaches the required one. Unknown plans don't.</summary>
	public static bool Covers(string currentPlan, string requiredPlan)
		=> requiredPlan is null || (currentPlan is not null && Rank(currentPlan) >= Rank(requiredPlan));

	/// <summary>
	/// Starter is 1, Standard 2, Pro 3, ignoring case. Null or unknown names are 0, so an unknown
	/// required plan is covered by any non-null current plan.
	/// </summary>
	public static int Rank(string plan) => plan is null ? 0 : Array.FindIndex(Order, p => string.Equals(p, plan, StringComparison.OrdinalIgnoreCase)) + 1;

	private async Task<CurrentPlan> LoadAsync()
	{
		try
		{
			// A non-numeric user id means no plan.
			if (_session.User is null || !long.TryParse(_session.User.UserId, out var userId)) return null;

			var plans = await _subscriptions.GetCoreSubscription();
			var last = await _subscriptions.GetUserLastSubscription(new IDPayload { Id = userId });

			var sub = last?.Response;
			// Expiry is compared with UtcNow, matching the UTC kind given below. An expiry exactly
			// at now counts as lapsed.
			if (last?.ResponseCode != "00" || sub is null || string.IsNullOrEmpty(sub.PaymentPlatform) || sub.ExpiryDate <= DateTime.UtcNow)
				return null; // free account or lapsed — no plan at all

			// Look the subscription up in the plan list; failing that, go by the
			// payment platform.
			var name = plans?.Response?.FirstOrDefault(p => p.Id == sub.SubscriptionsId)?.Name ?? DtosPlanWording.PlanForPlatform(sub.PaymentPlatform);

			return name is null ? null : new CurrentPlan(
				DtosPlanWording.DisplayName(name),
				sub.SubscriptionsId,
				DateTime.SpecifyKind(sub.ExpiryDate, DateTimeKind.Utc),
				sub.PaymentPlatform);
		}
		catch (Exception)
		{
			// Any failure reads as no plan, and that result is cached until Invalidate.
			return null;
		}
	}

}
