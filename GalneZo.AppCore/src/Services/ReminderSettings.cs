using System.Globalization;
using GalneZo.AppCore.Abstractions;
using GalneZo.AppCore.Services;
using static GalneZo.AppCore.Localization.Loc;
using GalneZo.Client.Services.Interface.MauiServices;
namespace GalneZo.AppCore.Services;

/// <summary>
/// Owns the reminder's setting and every nudge that feeds the message under it - asks
/// sparingly, respects "no", and stays quiet on days you've already studied.
/// </summary>
public sealed class ReminderSettings
{
    const string OnKey = "reminder.on";
    const string MinutesKey = "reminder.minutes";
    const string OffersKey = "reminder.offers";
    const string OfferedAtKey = "reminder.offered.at";
    const string FocusKey = "reminder.focus.paper";

    /// <summary>Seven in the evening - after dinner, before the phone's put away.</summary>
    public static readonly TimeSpan DefaultTime = new(19, 0, 0);

    /// <summary>Offered at most this many times.</summary>
    public const int MaxOffers = 3;

    /// <summary>Three days between offers, so a refusal isn't offered again the next morning.</summary>
    public static readonly TimeSpan OfferGap = TimeSpan.FromDays(3);
    readonly IMauiSettingsService _settings;
    readonly IReminders _reminders;
    readonly TimeProvider _clock;
    readonly FeatureFlags? _features;

    public ReminderSettings(
        IMauiSettingsService settings, IReminders reminders,
        TimeProvider? clock = null, FeatureFlags? features = null)
    {
        _settings = settings;
        _reminders = reminders;
        // Without a clock, the system clock is used. Tests can pass their own to move time past
        // the three-day gap.
        _clock = clock ?? TimeProvider.System;
        _features = features;
    }

    /// <summary>The saved choice and time - off until it's been turned on.</summary>
    public async Task<(bool on, TimeSpan time)> GetAsync()
    {
        var on = await _settings.Get(OnKey, false);
        // The time is stored as minutes since midnight, so the default 19:00 is stored as 1140.
        var minutes = await _settings.Get(MinutesKey, (int)DefaultTime.TotalMinutes);
        return (on, TimeSpan.FromMinutes(minutes));
    }

    /// <summary>
    /// Asks for permission first and only turns the reminder on once it's granted - so
    /// turning it on and it actually firing are always the same decision.
    /// </summary>
    public async Task<bool> TurnOnAsync(TimeSpan time)
    {
        if (!await _reminders.RequestPermissionAsync())
        {
            // Remember the refusal and stay off - a dialog Android won't show again
            // would otherwise turn this on forever without ever firing.
            await _settings.Save(OnKey, false);
            return false;
        }

        await _settings.Save(OnKey, true);
        // Only whole minutes are kept, so any seconds are dropped: 19:00:30 saves as 1140.
        await _settings.Save(MinutesKey, (int)time.TotalMinutes);
        _reminders.ScheduleDaily(time);
        return true;
    }

    /// <summary>Off, and the daily notification cancelled - no prompt, since turning it off is never a question.</summary>
    public async Task TurnOffAsync()
    {
        await _settings.Save(OnKey, false);
        _reminders.Cancel();
    }

    /// <summary>A day with studying behind it needs no nudge - skips today's reminder when it's on.</summary>
    public async Task StudiedTodayAsync()
    {
        if (await _settings.Get(OnKey, false))
            _reminders.SkipToday();
    }

    /// <summary>
    /// The nudge under the reminder, when a study day leaves one running - a streak
    /// worth keeping is the cheapest honest nudge there is. An unfinished paper gets
    /// its own line, which says more than either.
    /// </summary>
    public async Task StreakAsync(int streak)
    {
        // A saved paper id means the unfinished paper's line owns the message. A streak must not
        // overwrite it until PaperFinishedAsync clears the id.
        if (await _settings.Get(FocusKey, 0L) != 0)
            return;

        // A streak below 2 clears the message rather than leaving an older streak line behind.
        _reminders.SetMessage(
            streak >= 2 ? F("Keep your {0}-day streak going", streak) : null);
    }

    /// <summary>
    /// A paper was left mid-way - the one moment the app knows something specific will
    /// be true tomorrow. Changes what the next day's notification says either way; when
    /// the reminder is on, today's is skipped, otherwise the offer to turn it on follows.
    /// </summary>
    public async Task PaperLeftAsync(PaperProgress paper, IDialogService? dialogs)
    {
        // The id is saved before the message is set, so a later StreakAsync sees it and leaves
        // this line alone.
        await _settings.Save(FocusKey, paper.ExaminationId);
        _reminders.SetMessage(
            F("Carry on with {0}", paper.Name),
            paper.TimeRunsOutBeforeTomorrow
                ? F("You answered {0} of {1}. Time is up on that sitting - open it to submit or start again.", paper.Answered, paper.Total)
                : F("You've answered {0} of {1}. Pick up where you left off.", paper.Answered, paper.Total),
            DeepLinks.PaperLink(paper.ExaminationId));

        if (await _settings.Get(OnKey, false))
        {
            _reminders.SkipToday();
            return;
        }

        await OfferAsync(dialogs);
    }

    /// <summary>
    /// The exam was finished after all, so the reminder stops mentioning it - and the
    /// reminder is offered when it's still off.
    /// </summary>
    public async Task PaperFinishedAsync(long examinationId, IDialogService? dialogs)
    {
        // Only the paper the message names clears it. Finishing a different paper keeps the
        // current line.
        if (await _settings.Get(FocusKey, 0L) == examinationId)
        {
            await _settings.Save(FocusKey, 0L);
            _reminders.SetMessage(null);
        }

        if (dialogs is not null && !await _settings.Get(OnKey, false))
            await OfferAsync(dialogs);
    }

    /// <summary>Asks at most three times, and never within three days of the last offer - and skips today's reminder once it's been turned on.</summary>
    internal async Task<bool> OfferAsync(IDialogService? dialogs)
    {
        if (dialogs is null)
            return false;

        // Without a flag service the offer is allowed. Only an explicit off blocks it.
        if (!_reminders.IsSupported || _features?.IsOn("reminders") is false)
            return false;

        if (await _settings.Get(OnKey, false))
            return false;

        var offers = await _settings.Get(OffersKey, 0);
        var now = _clock.GetUtcNow();
        // A timestamp that was never saved reads as 0, the Unix epoch, so the first offer always
        // clears the three-day gap.
        var offeredAt = DateTimeOffset.FromUnixTimeSeconds(await _settings.Get(OfferedAtKey, 0L));
        if (offers >= MaxOffers || now - offeredAt < OfferGap)
            return false;

        // The offer is counted before the dialog shows. A refusal, or an app closed mid-dialog,
        // still uses one of the three chances.
        await _settings.Save(OffersKey, offers + 1);
        await _settings.Save(OfferedAtKey, now.ToUnixTimeSeconds());

        var (_, time) = await GetAsync();
        // This uses the user's short time format, so 19:00 shows as "7:00 PM" under en-US.
        var timeText = DateTime.Today.Add(time).ToString("t", CultureInfo.CurrentCulture);

        var yes = await dialogs.ConfirmAsync(
            T("Want a reminder tomorrow?"),
            F("We'll remind you on this phone at {0}, only on days you haven't studied yet. You can change or turn it off in Me.", timeText),
            T("Yes, remind me"),
            T("No thanks"));

        // Permission is only requested after a yes, because the || stops at a refusal.
        if (!yes || !await TurnOnAsync(time))
            return false;

        // The user has just been studying, so today's reminder would only repeat what they already
        // did.
        _reminders.SkipToday();
        return true;
    }
}
