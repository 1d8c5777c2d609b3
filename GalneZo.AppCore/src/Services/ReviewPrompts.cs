using GalneZo.AppCore.Abstractions;
using GalneZo.Client.Services.Interface.MauiServices;
namespace GalneZo.AppCore.Services;

/// <summary>
/// Decides when the app asks for a store review, and remembers what it already asked -
/// the OS throttles the prompt anyway, but that's the platform's generosity, so this
/// app won't use up its own by asking on the first clean-looking result, or the third
/// one, and then every release from then on.
/// </summary>
public sealed class ReviewPrompts
{
    const string FirstHappyKey = "review.firstHappy";
    const string HappyCountKey = "review.happy";
    const string LastAskedKey = "review.lastAsked";
    const string AskedCountKey = "review.asked";

    /// <summary>Days since the first good result before anyone is asked.</summary>
    public const int MinDays = 3;
    /// <summary>Good sittings, counted since install, before anyone is asked.</summary>
    public const int MinHappy = 3;
    /// <summary>Never sooner than this again.</summary>
    public const int EveryDays = 90;
    /// <summary>In total, across the whole of the app's life - three chances, not an apology that repeats yearly.</summary>
    public const int MaxAsks = 3;

    readonly IMauiSettingsService _settings;
    readonly TimeProvider _clock;
    readonly IStoreReview? _store;
    readonly FeatureFlags? _features;

    public ReviewPrompts(IMauiSettingsService settings, TimeProvider clock, IStoreReview? store = null, FeatureFlags? features = null)
    {
        _features = features;
        _settings = settings;
        _clock = clock;
        _store = store;
    }

    /// <summary>
    /// What earns someone a review: passed, or scored at least 70 percent.
    /// </summary>
    public static bool IsGoodResult(int percentage, bool? passed)
        => passed == true || percentage >= 70;

    /// <summary>
    /// A good result has just come - asks the store if the user has been a user long
    /// enough, has now done well enough often enough, and isn't stale from last time.
    /// Returns whether the store's platform prompt was actually called; a platform
    /// without a way to ask (desktop) returns false without recording an ask.
    /// </summary>
    public async Task<bool> HappyMomentAsync()
    {
        // Returning here also skips the good-result count, so results on a platform without a
        // store never count towards a later ask.
        if (_store is null || _features?.IsOn("review-prompts") is false)
            return false;

        // The settings reads and writes sit inside the try as well, so a storage failure also ends
        // in false.
        try
        {
            var now = _clock.GetUtcNow().UtcDateTime;

            var firstHappy = await _settings.Get(FirstHappyKey, 0L);
            // Zero means no good result has been recorded yet. The first one stamps its UTC ticks.
            if (firstHappy == 0)
            {
                firstHappy = now.Ticks;
                await _settings.Save(FirstHappyKey, firstHappy);
            }

            // The count goes up before any check, so every good result adds one even when no ask
            // follows.
            var happy = await _settings.Get(HappyCountKey, 0) + 1;
            await _settings.Save(HappyCountKey, happy);

            var asked = await _settings.Get(AskedCountKey, 0);
            var lastAsked = await _settings.Get(LastAskedKey, 0L);

            // With good results on days 0, 1 and 2, the third still waits because the first is
            // under three days old, and a fourth on day 3 asks. A lastAsked of 0 means never
            // asked, so the 90-day gap doesn't apply.
            if (happy < MinHappy
                || now - new DateTime(firstHappy, DateTimeKind.Utc) < TimeSpan.FromDays(MinDays)
                || asked >= MaxAsks
                || (lastAsked != 0 && now - new DateTime(lastAsked, DateTimeKind.Utc) < TimeSpan.FromDays(EveryDays)))
                return false;

            // The ask is recorded before the store call, so a call that throws still counts
            // towards the three.
            await _settings.Save(LastAskedKey, now.Ticks);
            await _settings.Save(AskedCountKey, asked + 1);
            await _store.RequestAsync();
            return true;
        }
        catch (Exception)
        {
            // A prompt is never worth surfacing as a failure - the user's result
            // screen doesn't care whether the store agreed to show a dialog.
            return false;
        }
    }
}
