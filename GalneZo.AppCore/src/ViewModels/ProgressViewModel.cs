/*
 * Loads a progress snapshot from the core API when the page appears and turns it into bindable
 * text, week-day rows and milestone rows through Show. The first load and every goal change both
 * pass through RunAsync and then Show, so the screen is rebuilt from the model the server returns
 * rather than edited locally. Show also keeps the streak for sharing and raises ShowLeaderboard,
 * which is computed from IsLoaded and a feature flag. The Less and More commands step the weekly
 * goal and are re-checked whenever WeeklyGoal changes.
 */
using System.Collections.ObjectModel;
using GalneZo.AppCore.Abstractions;
using GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;
using GalneZo.AppCore.Localization;
using GalneZo.AppCore.Services;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using GalneZo.Domain.Models.DatabaseModels.ProgressModels;

namespace GalneZo.AppCore.ViewModels;

/// <summary>
/// Your streak and goal. Days are counted in the user's timezone.
/// </summary>
public sealed partial class ProgressViewModel : ViewModelBase
{
    private readonly IProgressCoreApiService _api;
    private readonly INavigator _nav;
    private readonly IShareService? _share;
    /// <summary>
    /// Streak from the last model shown, read by ShareAsync so that sharing does not need the whole
    /// model.
    /// </summary>
    private int _streak;
    /// <summary>
    /// When this is null, the leaderboard and share-card features are both treated as on.
    /// </summary>
    private readonly FeatureFlags? _features;

    /// <summary>The Leaderboard button shows once loaded, unless the leaderboards flag is off.</summary>
    public bool ShowLeaderboard => IsLoaded && (_features?.IsOn("leaderboards") ?? true);

    public ProgressViewModel(IProgressCoreApiService api, INavigator nav,
        IShareService? share = null, FeatureFlags? features = null)
    {
        _features = features;
        _share = share;
        _api = api;
        _nav = nav;
    }

    public ObservableCollection<WeekDayItem> Week { get; } = new();
    public ObservableCollection<MilestoneItem> Milestones { get; } = new();

    [ObservableProperty] private bool isLoaded;
    [ObservableProperty] private bool canShare;
    [ObservableProperty] private string streakTitle = string.Empty;
    [ObservableProperty][NotifyPropertyChangedFor(nameof(HasLongest))] private string longestText = string.Empty;
    [ObservableProperty] private string summary = string.Empty;
    [ObservableProperty] private string freezeText = string.Empty;
    [ObservableProperty] private string goalText = string.Empty;
    [ObservableProperty] private string timeZoneText = string.Empty;
    [ObservableProperty][NotifyCanExecuteChangedFor(nameof(LessCommand), nameof(MoreCommand))] private int weeklyGoal;

    public bool HasLongest => LongestText.Length > 0;

    public override async Task OnAppearingAsync()
        => await RunAsync(async () =>
        {
            var response = await _api.Get();
            // A null response, any code other than "00", or a null payload throws here, so Show is
            // never called with partial data.
            if (response?.ResponseCode != "00" || response.Response is null) throw new InvalidOperationException();
            Show(response.Response);
        }, Loc.T("We couldn't load your progress. Check your connection and try again."));

    internal void Show(ProgressModel p)
    {
        StreakTitle = ProgressText.StreakTitle(p);
        _streak = p.Streak;
        // Sharing needs a streak of at least 2. A streak of 1 leaves CanShare false.
        CanShare = p.Streak > 1 && (_features?.IsOn("share-cards") ?? true);
        // A longest streak of 0 gives empty text, which makes HasLongest false. A value of 1 uses
        // the singular form, and 5 gives "Longest: 5 days".
        LongestText = p.LongestStreak == 0 ? string.Empty
            : p.LongestStreak == 1 ? Loc.T("Longest: 1 day") : Loc.F("Longest: {0} days", p.LongestStreak);
        Summary = ProgressText.Summary(p);
        // Any count other than 0 or 1 takes the last arm, including counts above 2.
        FreezeText = p.FreezesHeld switch
        {
            0 => Loc.T("Keep a 7-day streak to earn a freeze. A freeze covers a missed day for you."),
            1 => Loc.T("You have 1 freeze saved. It covers a missed day automatically. You can save up to 2."),
            _ => Loc.F("You have {0} freezes saved - the most you can hold. Each covers a missed day.", p.FreezesHeld)
        };
        WeeklyGoal = p.WeeklyGoal;
        GoalText = p.WeeklyGoal == 1 ? Loc.T("1 day a week") : Loc.F("{0} days a week", p.WeeklyGoal);
        // Underscores in the zone id are shown as spaces.
        TimeZoneText = Loc.F("Days are counted in {0} time (from this phone).", p.TimeZone.Replace('_', ' '));

        // Both collections are cleared before they are refilled, so calling Show again after a
        // goal change does not duplicate rows.
        Week.Clear();
        foreach (var day in ProgressText.Week(p)) Week.Add(day);

        Milestones.Clear();
        foreach (var m in p.Next) Milestones.Add(new MilestoneItem(m.Title, Loc.F("{0} of {1}", m.Current, m.Target), false));
        // Upcoming milestones are listed first, then reached ones in reverse of their stored
        // order.
        foreach (var m in p.Achieved.AsEnumerable().Reverse()) Milestones.Add(new MilestoneItem(m.Title, Loc.T("Reached"), true));
        IsLoaded = true;
        // ShowLeaderboard has no backing field, so its change must be raised by hand once IsLoaded
        // is set.
        OnPropertyChanged(nameof(ShowLeaderboard));
    }

    /// <summary>
    /// These two checks keep the goal between 1 and 7. At 1, Less is disabled, and at 7, More is
    /// disabled.
    /// </summary>
    private bool CanLess() => WeeklyGoal > 1;
    private bool CanMore() => WeeklyGoal < 7;

    [RelayCommand(CanExecute = nameof(CanLess))]
    private Task LessAsync() => SetGoalAsync(WeeklyGoal - 1);

    [RelayCommand(CanExecute = nameof(CanMore))]
    private Task MoreAsync() => SetGoalAsync(WeeklyGoal + 1);

    /// <summary>
    /// WeeklyGoal changes only through Show after a successful call, so a failed request leaves the
    /// old goal on screen.
    /// </summary>
    private Task SetGoalAsync(int days) => RunAsync(async () =>
    {
        var response = await _api.SetWeeklyGoal(days);
        if (response?.ResponseCode != "00" || response.Response is null) throw new InvalidOperationException();
        Show(response.Response);
    }, Loc.T("We couldn't change your goal. Try again."));

    [RelayCommand]
    private Task BackAsync() => _nav.GoBackAsync();

    [RelayCommand]
    private Task ShareAsync()
        => _share is null || _streak < 2
            ? Task.CompletedTask
            : _share.ShareCardAsync(new ShareCard(Loc.T("Study streak"), $"{_streak} days", Loc.T("in a row, and counting"),
                "Mock Paper Coach · mockcoach.example"), ShareTexts.Streak(_streak));

    [RelayCommand]
    private Task OpenLeaderboardAsync() => _nav.GoToAsync("leaderboard", null);
}
