using GalneZo.AppCore.Abstractions;
using static GalneZo.AppCore.Localization.Loc;

using GalneZo.Client.Services.Interface;

namespace GalneZo.AppCore.Services;

/// <summary>
/// What this phone has about your subscription, from the last time the server said so.
/// Read-only: where and how you pay for it is decided by the server and the store - the
/// apps never pick a payment platform - so this only ever shows what's already there.
/// </summary>
/// <param name="Name">The plan, such as "Standard plan".</param>
/// <param name="SubscriptionId">The server's id for it - what support asks for.</param>
/// <param name="ExpiryUtc">When it runs out.</param>
/// <param name="PaymentPlatform">Recorded at the last activation or restore - Android when it came from Google Play, Device otherwise.</param>
public sealed record CurrentPlan(string Name, int SubscriptionId, DateTime ExpiryUtc, string PaymentPlatform)
{
    /// <summary>True when the last activation came from Google Play.</summary>
    public bool PaidOnGooglePlay => PaymentPlatform.Contains("Google", StringComparison.OrdinalIgnoreCase);
}

/// <summary>How far you've got into one paper, for the reminder to mention - the same fact the Lessons strip shows.</summary>
/// <param name="TimeRunsOutBeforeTomorrow">True when this sitting's clock runs out before the day rolls over - the nudge says which deadline is real.</param>
public sealed record PaperProgress(
    long ExaminationId,
    string Name,
    int Answered,
    int Total,
    bool TimeRunsOutBeforeTomorrow);
