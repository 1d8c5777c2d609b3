using System.Collections.ObjectModel;
using GalneZo.AppCore.Localization;
using GalneZo.AppCore.Abstractions;
using GalneZo.AppCore.Services;
using GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;
using GalneZo.Domain.Models.DatabaseModels.ExamProfileModels;
using GalneZo.Domain.Models.DatabaseModels.MessageModels;
using GalneZo.Domain.Models.DatabaseModels.ProgressModels;
using GalneZo.Domain.Models.DatabaseModels.ReadinessModels;
using GalneZo.Domain.Models.DatabaseModels.StudyPlanModels;
using GalneZo.Domain.Models.ServiceModels.ControllerServices.ExaminationResultsServiceModels;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using GalneZo.Domain.Models.DatabaseModels.DrillModels;
using GalneZo.Domain.Models.DatabaseModels.ReviewModels;

namespace GalneZo.AppCore.ViewModels;

/// <summary>
/// The landing screen: a time-of-day greeting, a search entry (which opens the exams
/// screen) and cards for the exam being prepared for, recent results and study activity.
/// </summary>
public sealed partial class HomeViewModel : ViewModelBase
{
    private readonly SessionService _session;
    private readonly ExamCatalog _catalog;
    private readonly IExamineeResultCoreApiService _results;
    private readonly INavigator _nav;
    private readonly TimeProvider _clock;
    private readonly IReviewCoreApiService? _review;
    private readonly IDrillCoreApiService? _drill;
    private readonly IReadinessCoreApiService? _readiness;
    private readonly ExamProfiles? _profiles;
    private readonly IProgressCoreApiService? _progress;
    private readonly IStudyPlanCoreApiService? _plan;
    private readonly PaywallPrompts? _prompts;
    private readonly IAppMessageCoreApiService? _messages;
    private readonly ReminderSettings? _reminders;
    private readonly DeepLinkRouter? _links;
    private readonly IPlatformInfo? _platform;
    private readonly FeatureFlags? _features;
    private readonly IAttemptCoreApiService? _attempts;

    long _carryOnPaper;

    /// <summary>
    /// Only the first five services are required. Each optional one that is missing hides its card
    /// or skips its step.
    /// </summary>
    public HomeViewModel(
        SessionService session,
        ExamCatalog catalog,
        IExamineeResultCoreApiService results,
        INavigator nav,
        TimeProvider clock,
        IReviewCoreApiService? review = null,
        IDrillCoreApiService? drill = null,
        IReadinessCoreApiService? readiness = null,
        ExamProfiles? profiles = null,
        IProgressCoreApiService? progress = null,
        IStudyPlanCoreApiService? plan = null,
        PaywallPrompts? prompts = null,
        IAppMessageCoreApiService? messages = null,
        ReminderSettings? reminders = null,
        DeepLinkRouter? links = null,
        IPlatformInfo? platform = null,
        FeatureFlags? features = null,
        IAttemptCoreApiService? attempts = null)
    {
        _attempts = attempts;
        _features = features;
        _messages = messages;
        _reminders = reminders;
        _links = links;
        _platform = platform;
        _prompts = prompts;
        _plan = plan;
        _progress = progress;
        _readiness = readiness;
        _profiles = profiles;
        _review = review;
        _drill = drill;
        _session = session;
        _catalog = catalog;
        _results = results;
        _nav = nav;
        _clock = clock;
    }

    /// <summary>
    /// With no FeatureFlags registered every feature counts as on, so cards are gated only by
    /// sign-in and their own services.
    /// </summary>
    bool On(string feature) => _features?.IsOn(feature) ?? true;

    /// <summary>Your last few attempts, newest first.</summary>
    public ObservableCollection<RecentResultItem> RecentResults { get; } = new();

    /// <summary>Announcements to show on the screen.</summary>
    public ObservableCollection<MessageItem> Messages { get; } = new();

    /// <summary>The days of this week, for the progress card.</summary>
    public ObservableCollection<WeekDayItem> Week { get; } = new();

    [ObservableProperty]
    public partial string Greeting { get; set; } = Loc.T("Welcome");

    [ObservableProperty]
    public partial string Name { get; set; } = string.Empty;

    /// <summary>
    /// Setting this also notifies IsGuest, so the guest card switches with it.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsGuest))]
    public partial bool IsSignedIn { get; set; }

    /// <summary>Whether you're not signed in. The opposite of <see cref="IsSignedIn" />, for the guest card.</summary>
    public bool IsGuest => !IsSignedIn;

    /// <summary>The exam body you're preparing for, remembered on this device. Null until you pick one.</summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasMyExam))]
    public partial ExamBodyItem? MyExam { get; set; }

    /// <summary>True once there's an exam set, which shows the "My exam" card.</summary>
    public bool HasMyExam => MyExam is not null;

    /// <summary>Whether there's anything to show in <see cref="RecentResults"/>.</summary>
    [ObservableProperty]
    public partial bool HasRecentResults { get; set; }

    /// <summary>The prompt shown in the search entry at the top of the screen.</summary>
    [ObservableProperty]
    public partial string SearchHint { get; set; } = Loc.T("Search any exam or paper");

    /// <inheritdoc />
    public override async Task OnAppearingAsync()
    {
        // Sign-in state is read before anything loads, since every loader checks IsSignedIn.
        IsSignedIn = _session.IsSignedIn;
        Name = _session.User?.FirstName ?? string.Empty;
        // Hours 0–11 are morning, 12–16 afternoon and 17–23 evening. The comma is added only when
        // a name is shown after the greeting.
        Greeting = GreetingFor(_clock.GetLocalNow().Hour) + (IsSignedIn && Name.Length > 0 ? "," : string.Empty);

        await RunAsync(async () =>
        {
            // Pick up any feature changes, so this screen reflects them.
            if (_features is not null)
            {
                await _features.RefreshAsync();
            }

            // The catalogue must load and MyExam be set before the loaders below, since the plan,
            // readiness and drill cards read MyExam.
            var bodies = await _catalog.GetBodiesAsync();

            // "My exam" is the body remembered on this device, if that body is still in the
            // catalogue. Until there is one there's nothing to show here.
            var myId = await _catalog.GetLocalPreparingForAsync();
            // If the remembered body is no longer in the catalogue, MyExam is null and the card
            // hides.
            MyExam = bodies.FirstOrDefault(b => b.Id == myId);

            // Use the featured bodies to suggest what to search for, without repeating "My exam".
            var suggested = (await _catalog.GetFeaturedAsync())
                .Where(b => b.Id != MyExam?.Id)
                .Take(3)
                .Select(b => b.Name)
                .ToList();
            // With no suggestions the hint keeps its previous text. Three featured bodies A, B and
            // C give "Search: A, B, C…".
            if (suggested.Count > 0)
            {
                SearchHint = Loc.F("Search: {0}…", string.Join(", ", suggested));
            }

            // The cards load one after another. If one throws, the ones after it are skipped and
            // keep what they showed last time.
            await LoadRecentResultsAsync();
            await LoadCarryOnAsync();
            await LoadReviewAsync();
            await LoadDrillAsync();
            await LoadReadinessAsync();
            await LoadProgressAsync();
            await LoadPlanAsync();
            await LoadMessagesAsync();
        }, Loc.T("We couldn't refresh Home. Pull down to try again."));

        // The first time they land here we offer the premium benefits, once.
        if (_prompts is not null && await _prompts.TakeWelcomeAsync())
        {
            await _nav.GoToAsync("plans", new Dictionary<string, object?> { ["paywallSource"] = "onboarding" });
        }
    }

    #region Announcements

    /// <summary>Whether there's anything to show in <see cref="Messages"/>.</summary>
    [ObservableProperty]
    public partial bool HasMessages { get; set; }

    private async Task LoadMessagesAsync()
    {
        // Cleared before the checks, so old announcements don't stay after signing out or
        // switching the feature off.
        Messages.Clear();
        HasMessages = false;
        if (!IsSignedIn || _messages is null || !On("messages")) { return; }

        var response = await _messages.Get();
        // A null response or list shows no announcements.
        foreach (var m in response?.Response ?? new List<AppMessageModel>())
        {
            Messages.Add(new MessageItem(
                m.Key,
                m.Title,
                m.Body,
                m.ActionText,
                m.ActionLink,
                m.Kind == "Competition"));
        }

        HasMessages = Messages.Count > 0;
    }

    [RelayCommand]
    private async Task DismissMessageAsync(MessageItem item)
    {
        // It is removed on screen first, so the card goes even if the server call then fails. Any
        // error from the dismiss is ignored.
        Messages.Remove(item);
        HasMessages = Messages.Count > 0;
        if (_messages is not null)
        {
            try { await _messages.Dismiss(item.Key); }
            catch (Exception) { /* best effort */ }
        }
    }

    [RelayCommand]
    private async Task OpenMessageAsync(MessageItem item)
    {
        // Links that aren't absolute URIs do nothing.
        if (!Uri.TryCreate(item.ActionLink, UriKind.Absolute, out var uri)) { return; }
        // A "welmeren" link, or one DeepLinks.Parse recognises, goes to the in-app router. Without
        // a router nothing opens.
        if (uri.Scheme == "welmeren" || DeepLinks.Parse(uri) is not null)
        {
            if (_links is not null)
            {
                await _links.OpenAsync(uri);
            }
        }
        else if (uri.Scheme == Uri.UriSchemeHttps && _platform is not null)
        {
            await _platform.OpenBrowserAsync(uri);
        }
    }

    #endregion

    #region Study plan

    /// <summary>Whether there's a plan to show.</summary>
    [ObservableProperty]
    public partial bool HasPlan { get; set; }

    /// <summary>The one-line summary of the plan.</summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(PlanDescription))]
    public partial string PlanText { get; set; } = string.Empty;

    /// <summary>Spoken version of the card.</summary>
    public string PlanDescription => Loc.F("Plan for this week. {0}", PlanText);

    private async Task LoadPlanAsync()
    {
        HasPlan = false;
        // PlanText is left as it was when there's no plan. HasPlan being false hides it.
        if (!IsSignedIn || _plan is null || MyExam is null || !On("study-plan")) { return; }

        var response = await _plan.Get(MyExam.Id);
        var plan = response?.Response;
        if (plan is null) { return; }

        PlanText = StudyPlanText.Summary(plan);
        HasPlan = true;
    }

    [RelayCommand]
    private Task OpenPlanAsync() => MyExam is null
        ? Task.CompletedTask
        : _nav.GoToAsync("study-plan", new Dictionary<string, object?>
        {
            ["examBodyId"] = MyExam.Id,
            ["examBodyName"] = MyExam.Name,
        });

    #endregion

    #region Progress

    /// <summary>Whether there's any progress to show.</summary>
    [ObservableProperty]
    public partial bool HasProgress { get; set; }

    /// <summary>The headline number, such as "5 day streak".</summary>
    [ObservableProperty]
    public partial string StreakTitle { get; set; } = string.Empty;

    /// <summary>The supporting line.</summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(StreakDescription))]
    public partial string StreakText { get; set; } = string.Empty;

    /// <summary>Spoken version of the card.</summary>
    public string StreakDescription => Loc.F("Streaks and goals. {0}", StreakText);

    private async Task LoadProgressAsync()
    {
        HasProgress = false;
        if (!IsSignedIn || _progress is null) { return; }

        var response = await _progress.Get();
        var p = response?.Response;
        if (p is null) { return; }

        // If the phone is in a different timezone from the server, prompts and the streak
        // follow the place they are, so tell the server where that is.
        var zone = _clock.LocalTimeZone.Id;
        // A blank zone id from the device is never sent.
        if (!string.IsNullOrWhiteSpace(zone) && zone != p.TimeZone
            // The server normalises UTC to its ICU name, so don't reset it for that.
            && !(zone == "Etc/UTC" && p.TimeZone == "UTC"))
        {
            response = await _progress.SetTimeZone(zone);
            // If the update returns nothing, the progress already loaded is still used.
            p = response?.Response ?? p;
        }

        StreakTitle = ProgressText.StreakTitle(p);
        StreakText = ProgressText.Summary(p);

        // Keep the right reminders set to the day, the streak and what they have met, so a
        // streak prompt never fires for someone who has broken it or cleared it in study.
        if (_reminders is not null)
        {
            await _reminders.StreakAsync(p.Streak);
            if (p.StudiedToday) { await _reminders.StudiedTodayAsync(); }
        }

        // Week is rebuilt only when progress arrives. Otherwise HasProgress being false hides the
        // stale days.
        Week.Clear();
        foreach (var day in ProgressText.Week(p))
        {
            Week.Add(day);
        }

        HasProgress = true;
    }

    [RelayCommand]
    private Task OpenProgressAsync() => _nav.GoToAsync("progress");

    #endregion

    #region How ready am I?

    /// <summary>Whether there's a readiness reading to show.</summary>
    [ObservableProperty]
    public partial bool HasReadiness { get; set; }

    /// <summary>The headline number, such as "Ready in 5 weeks".</summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(ReadinessDescription))]
    public partial string ReadinessText { get; set; } = string.Empty;

    /// <summary>Spoken version of the card.</summary>
    public string ReadinessDescription => Loc.F("How ready am I? {0}", ReadinessText);

    private async Task LoadReadinessAsync()
    {
        HasReadiness = false;
        if (!IsSignedIn || _readiness is null || _profiles is null || MyExam is null || !On("readiness")) { return; }

        var response = await _readiness.Get(MyExam.Id);
        var model = response?.Response;
        // A reading the server marks as not enabled hides the card.
        if (model is null || !model.Enabled) { return; }

        var profile = await _profiles.ForAsync(MyExam.Id);
        // Inside this class the name ReadinessText means the string property, so the static helper
        // of the same name has to be reached through its full namespace.
        ReadinessText = GalneZo.AppCore.ViewModels.ReadinessText.Summary(model, profile);
        HasReadiness = true;
    }

    [RelayCommand]
    private Task OpenReadinessAsync() => MyExam is null
        ? Task.CompletedTask
        : _nav.GoToAsync("readiness", new Dictionary<string, object?>
        {
            ["examBodyId"] = MyExam.Id,
            ["examBodyName"] = MyExam.Name,
        });

    #endregion

    #region Daily drill

    /// <summary>Whether the drill card is showing.</summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(CanStartDrill))]
    public partial bool HasDrill { get; set; }

    /// <summary>Whether today's drill is finished, which switches off the action.</summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(CanStartDrill))]
    public partial bool IsDrillDone { get; set; }

    /// <summary>Whether the card's action works.</summary>
    public bool CanStartDrill => HasDrill && !IsDrillDone;

    /// <summary>The one-line summary, such as "Quick KCSE questions · about 6 min".</summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(DrillDescription))]
    public partial string DrillText { get; set; } = string.Empty;

    /// <summary>Spoken version of the card.</summary>
    public string DrillDescription => Loc.F("Daily drill. {0}", DrillText);

    /// <summary>The week-so-far line, or blank when there is not one to show.</summary>
    [ObservableProperty]
    public partial string DrillWeekText { get; set; } = string.Empty;

    /// <summary>Whether the week line has anything in it.</summary>
    [ObservableProperty]
    public partial bool HasDrillWeek { get; set; }

    /// <summary>The button's label, so it reads right when there is something to carry on with.</summary>
    [ObservableProperty]
    public partial string DrillButtonText { get; set; } = "Start";

    private async Task LoadDrillAsync()
    {
        // All three flags are reset first, so a drill finished earlier or a week line from last
        // time doesn't stay on when the card is hidden.
        HasDrill = false;
        IsDrillDone = false;
        HasDrillWeek = false;
        if (!IsSignedIn || _drill is null || MyExam is null || !On("drills")) { return; }

        HasDrill = true;
        DrillText = Loc.F("Quick {0} questions · about 6 min", MyExam.Name);
        DrillButtonText = Loc.T("Start");
        DrillWeekText = string.Empty;

        // The day is given as text from ExamScreenViewModel.DrillDayText with this clock. A null
        // summary leaves the generic card showing.
        var response = await _drill.Summary(ExamScreenViewModel.DrillDayText(_clock));
        var drill = response?.Response;
        if (drill is null) { return; }

        // The server's drill only replaces the generic text when it is for the exam set here and
        // has questions. Otherwise the card keeps the "Start" wording set above.
        if (drill.Exists && drill.ExaminationBodyId == MyExam.Id && drill.Total > 0)
        {
            IsDrillDone = drill.IsComplete;
            DrillText = drill.IsComplete
                ? Loc.F("Done today · {0} of {1} right", drill.Correct, drill.Total)
                : drill.Answered > 0
                    ? Loc.F("{0} of {1} done", drill.Answered, drill.Total)
                    : Loc.F("{0} quick questions · about {1} min",
                        drill.Total,
                        Math.Max(1, (int)Math.Round(drill.Total * DrillRules.SecondsPerQuestion / 60.0)));
            DrillButtonText = drill.Answered > 0 ? Loc.T("Carry on") : "Start";
        }

        // The week line is counted whether or not today's drill matched the chosen exam.
        if (drill.DoneThisWeek > 0)
        {
            DrillWeekText = drill.DoneThisWeek == 1
                ? Loc.T("1 day this week")
                : Loc.F("{0} days this week", drill.DoneThisWeek);
            HasDrillWeek = true;
        }
    }

    [RelayCommand]
    private Task OpenDrillAsync()
    {
        // Same rule as CanStartDrill, so the command does nothing if it is called when the button
        // is off.
        if (!HasDrill || IsDrillDone || MyExam is null) { return Task.CompletedTask; }

        return _nav.GoToAsync("exam", new Dictionary<string, object?> { ["drill"] = MyExam.Id });
    }

    #endregion

    #region Carry on

    /// <summary>Whether there's an unfinished attempt to show.</summary>
    [ObservableProperty]
    public partial bool HasCarryOn { get; set; }

    /// <summary>Which paper it's an attempt at.</summary>
    [ObservableProperty]
    public partial string CarryOnTitle { get; set; } = string.Empty;

    /// <summary>How far in they are.</summary>
    [ObservableProperty]
    public partial string CarryOnText { get; set; } = string.Empty;

    /// <summary>The button's label.</summary>
    public string CarryOnButton => Loc.T("Carry on");

    private async Task LoadCarryOnAsync()
    {
        HasCarryOn = false;
        if (!IsSignedIn || _attempts is null) { return; }

        var response = await _attempts.Unfinished();
        // Only the first unfinished attempt returned is offered.
        var attempt = response?.Response?.Attempts?.FirstOrDefault();
        if (attempt is null) { return; }

        _carryOnPaper = attempt.ExaminationId;
        CarryOnTitle = Loc.F("Carry on with {0}", attempt.ExaminationName);
        CarryOnText = Loc.F("You've answered {0} of {1}. Pick up where you left off.", attempt.Answered, attempt.Total);
        HasCarryOn = true;
    }

    [RelayCommand]
    private Task OpenCarryOnAsync() => _carryOnPaper <= 0
        ? Task.CompletedTask
        : _nav.GoToAsync("paper", new Dictionary<string, object?>
        {
            ["examinationId"] = _carryOnPaper,
        });

    #endregion

    #region Review

    /// <summary>Whether there's a missed-question review to do.</summary>
    [ObservableProperty]
    public partial bool HasReview { get; set; }

    /// <summary>Whether any missed questions are due for review now.</summary>
    [ObservableProperty]
    public partial bool HasReviewDue { get; set; }

    /// <summary>What the review card shows.</summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(ReviewDescription))]
    public partial string ReviewText { get; set; } = string.Empty;

    /// <summary>Spoken version of the card.</summary>
    public string ReviewDescription => Loc.F("What did I get wrong? {0}", ReviewText);

    private async Task LoadReviewAsync()
    {
        // Both reset together, so the Open command can't act on a due count from an earlier load.
        HasReview = HasReviewDue = false;
        if (!IsSignedIn || _review is null) { return; }

        var response = await _review.Summary();
        var summary = response?.Response;
        // No summary, or nothing active, hides the card.
        if (summary is null || summary.Active == 0) { return; }

        HasReview = true;
        HasReviewDue = summary.DueNow > 0;

        ReviewText = summary.DueNow > 0
            ? summary.DueNow == 1
                ? Loc.T("1 question to review today")
                : Loc.F("{0} questions to review today", summary.DueNow)
            : summary.NextDueOn is { } due
                ? Loc.F("Next review {0:ddd d MMM}", due.ToLocalTime())
                : Loc.T("All caught up");
    }

    [RelayCommand]
    private Task OpenReviewAsync() => HasReviewDue
        ? _nav.GoToAsync("exam", new Dictionary<string, object?> { ["review"] = true })
        : Task.CompletedTask;

    #endregion

    private async Task LoadRecentResultsAsync()
    {
        RecentResults.Clear();

        if (!IsSignedIn)
        {
            HasRecentResults = false;
            return;
        }

        var response = await _results.GetAll();
        // Only a response with code "00" fills the list. Any other leaves it empty and the card
        // hidden.
        if (response?.ResponseCode == "00")
        {
            var items = (response.Response ?? new())
                .OrderByDescending(r => r.DateCreated)
                .Take(3);

            foreach (var result in items)
            {
                RecentResults.Add(new RecentResultItem(
                    result.Id,
                    result.ExaminationName ?? Loc.T("Paper"),
                    string.IsNullOrWhiteSpace(result.ScoreLabel) ? $"{result.Percentage}%" : result.ScoreLabel,
                    WhenText(result.DateCreated)));
            }
        }

        HasRecentResults = RecentResults.Count > 0;
    }

    /// <summary>"Good morning", "Good afternoon" or "Good evening", by the hour.</summary>
    internal static string GreetingFor(int hour) => hour switch
    {
        < 12 => Loc.T("Good morning"),
        < 17 => Loc.T("Good afternoon"),
        _ => Loc.T("Good evening"),
    };

    private string WhenText(DateTime when)
    {
        // This compares calendar days, not 24-hour spans, so last night at 23:00 is "Yesterday" at
        // 01:00 today.
        var days = (_clock.GetLocalNow().Date - when.Date).Days;
        return days switch
        {
            <= 0 => Loc.T("Today"),
            1 => Loc.T("Yesterday"),
            < 7 => Loc.F("{0} days ago", days),
            _ => when.ToString("d MMM"),
        };
    }

    /// <summary>
    /// Search doesn't pass the hint's suggestions. It only switches to the exams tab.
    /// </summary>
    [RelayCommand]
    private Task SearchAsync() => _nav.GoToTabAsync("exams");

    [RelayCommand]
    private Task OpenMyExamAsync() => MyExam is null
        ? _nav.GoToTabAsync("exams")
        : _nav.GoToAsync("exam-body", new Dictionary<string, object?>
        {
            ["examBodyId"] = MyExam.Id,
            ["examBodyName"] = MyExam.Name,
        });

    [RelayCommand]
    private Task OpenResultAsync(RecentResultItem? item) =>
        _nav.GoToAsync("result", new Dictionary<string, object?> { ["resultId"] = item!.Id });

    [RelayCommand]
    private Task SignInAsync() => _nav.ShowModalAsync("signin", new Dictionary<string, object?>
    {
        ["returnRoute"] = "home",
    });

    [RelayCommand]
    private Task OpenPlansAsync() => _nav.GoToAsync("plans");
}
