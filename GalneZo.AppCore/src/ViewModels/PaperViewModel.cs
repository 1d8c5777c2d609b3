using System.Collections.Generic;
using System.Threading.Tasks;
using GalneZo.AppCore.Abstractions;
using GalneZo.AppCore.Exam;
using GalneZo.AppCore.Localization;
using GalneZo.AppCore.Services;
using GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;
using GalneZo.Domain.Models.BaseModels;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace GalneZo.AppCore.ViewModels;

/// <summary>
/// The paper sheet — one exam from the tree, with what taking it involves and the start action. On entry we
/// check whether the caller's plan covers it (PlanService.Covers) so the locked state is clear *before* they
/// invest a session — and the server checks eligibility on start, so this is courtesy not the gate. The
/// <c>paper</c> parameter passes the tree row we already have, so opening a paper doesn't re-walk the whole
/// hierarchy to find it.
/// </summary>
public sealed partial class PaperViewModel : ViewModelBase
{
    private readonly IExaminationsCoreApiService _exams;
    private readonly IExaminationEngineCoreAPIService _engine;
    private readonly SessionService _session;
    private readonly PlanService _plans;
    private readonly INavigator _nav;
    private readonly IDialogService _dialogs;
    private readonly IPlatformInfo _platform;
    private long _id;
    private readonly OfflineVault? _vault;
    private readonly FeatureFlags? _features;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasPaper))]
    private PaperItem? _paper;
    public bool HasPaper => Paper is not null;

    [ObservableProperty] private string _examName = string.Empty;   // belt-and-braces — set from params / paper / API
    [ObservableProperty] private string _questionsText = string.Empty;   // "{n} questions"
    [ObservableProperty] private string _timeText = string.Empty;        // "{time}" / "No time limit"
    [ObservableProperty] private string _planNote = string.Empty;        // who it's included for
    [ObservableProperty] private string _startText = Loc.T("Start paper");   // "Start paper", "Sign in to start", or "See the {plan} plan"

    /// <summary>What taking this paper involves, in plain language.</summary>
    public IReadOnlyList<string> Expectations { get; private set; } = System.Array.Empty<string>();

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasLockedMessage), nameof(CanPractise))]
    private string? _lockedMessage;
    public bool HasLockedMessage => !string.IsNullOrEmpty(LockedMessage);

    /// <summary>Whether this paper needs a plan this user doesn't have — drives the "See plans" banner and the
    /// disabled Practise button (a flag, not the message string). The server re-checks at start.</summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(PlanIsOpen))]
    private bool _planIsLocked;
    public bool PlanIsOpen => !PlanIsLocked;

    /// <summary>Practice is offered to signed-in users when neither the server nor the plan blocks the paper.</summary>
    public bool CanPractise => _session.IsSignedIn && !HasLockedMessage && !PlanIsLocked;

    public PaperViewModel(IExaminationsCoreApiService exams, IExaminationEngineCoreAPIService engine,
        SessionService session, PlanService plans,
        INavigator nav, IDialogService dialogs, IPlatformInfo platform,
        OfflineVault? vault = null, FeatureFlags? features = null)
    {
        _vault = vault; _features = features;
        _exams = exams; _engine = engine; _session = session; _plans = plans;
        _nav = nav; _dialogs = dialogs; _platform = platform;
    }

    public override void ApplyParameters(IReadOnlyDictionary<string, object> parameters)
    {
        if (parameters.TryGetValue("examinationId", out var id) && id is long examId) _id = examId;
        if (parameters.TryGetValue("examBodyName", out var n) && n is string examName) ExamName = examName;
        // This runs after examinationId, so a passed paper's own Id wins over a separate id
        // parameter.
        if (parameters.TryGetValue("paper", out var p) && p is PaperItem paper)
        {
            _id = paper.Id;
            Show(paper);
        }
    }

    [RelayCommand] private Task StartAsync() => StartCoreAsync(practice: false);

    [RelayCommand] private Task PractiseAsync() => StartCoreAsync(practice: true);

    /// <summary>Starts the paper (or practice) once sign-in, the connection and the server's eligibility
    /// check allow it; otherwise explains why not.</summary>
    private async Task StartCoreAsync(bool practice)
    {
        if (Paper is null || IsBusy) return;
        // Once the server has refused, tapping Start again goes to the plans page instead of
        // repeating the eligibility check.
        if (HasLockedMessage) { await SeePlansAsync(); return; }

        // Signed out: taking a paper needs an account. The name carries across as the sign-in title, and the
        // return route brings them straight back here.
        if (!_session.IsSignedIn)
        {
            // Trimming drops the separator when either part is empty: with no exam name, " · Paper
            // A" becomes "Paper A".
            var title = $"{ExamName} · {Paper.Name}".Trim(' ', '·');
            await _nav.ShowModalAsync("signin", new Dictionary<string, object?>
            {
                ["returnRoute"] = "paper",
                ["returnParameters"] = new Dictionary<string, object?> { ["title"] = title },
            });
            return;
        }

        // Offline: a paper that's been downloaded starts without a connection; anything else (practice
        // included) needs one.
        if (!_platform.IsOnline)
        {
            // Only a downloaded paper can be sat offline, and never as practice, which always
            // needs a connection.
            if (IsDownloaded && !practice && Paper is not null)
                await _nav.GoToAsync("exam", new Dictionary<string, object?> { ["offline"] = Paper.Id });
            else
                await _dialogs.AlertAsync(Loc.T("You're offline"), Loc.T("Starting a paper needs an internet connection."), "OK");
            return;
        }

        // Ask the server whether this paper can be sat now. A refusal with a reason is shown as the lock;
        // an empty reason or "Process failed" is treated as a failed check.
        var eligible = false;
        string? reason = null;
        await RunAsync(async () =>
        {
            var response = await _engine.CheckExaminationEligibility(new IDPayload { Id = Paper!.Id });
            // Only the exact code "00" counts as eligible; a null response leaves eligible false
            // and reason null, which the check below reports as a failed check rather than a lock.
            eligible = response?.ResponseCode == "00";
            // The payload's data text is preferred over the envelope message as the reason shown
            // on the lock.
            reason = response?.Response?.data ?? response?.ResponseMessage;
        }, Loc.T("We couldn't check this paper just now. Please try again."));

        // RunAsync reports its own failure through the error state, so nothing more is shown here.
        if (HasError) return;
        if (eligible)
        {
            LockedMessage = null;
            await _nav.GoToAsync("exam",
                new Dictionary<string, object?>
                {
                    ["examinationId"] = Paper!.Id, ["paper"] = Paper,
                    ["practice"] = practice, ["examBodyName"] = ExamName,
                });
            return;
        }

        // These are treated as a failed check, not a refusal, so a transient server problem never
        // shows a paper as locked.
        if (string.IsNullOrWhiteSpace(reason) || reason == "Process failed")
        {
            ErrorMessage = Loc.T("We couldn't check this paper just now. Please try again.");
            return;
        }
        // LockedMessage must be set before Show, because Show reads HasLockedMessage to switch the
        // button to "See the {plan} plan".
        LockedMessage = reason;
        Show(Paper with { IsLocked = true });
    }

    /// <summary>"See plans" from the locked banner — the paywall for the plan this needs, with the source,
    /// plan and paper so we can see which paper drove the tap and which plan it needed.</summary>
    [RelayCommand] private Task SeePlansAsync()
        => _nav.GoToAsync("plans", new Dictionary<string, object?>
        {
            ["paywallSource"] = "locked-paper",
            ["paywallPlan"] = Paper?.RequiredPlan ?? string.Empty,
            ["paywallPaper"] = Paper?.Name ?? string.Empty,
            ["examBodyName"] = ExamName,
        });

    [RelayCommand] private Task BackAsync() => _nav.GoBackAsync();

    // ---- Called by the shell on entry (OnAppearing) ----

    public override async Task OnAppearingAsync()
    {
        await RunAsync(async () =>
        {
            // A paper passed in as a parameter skips the fetch; _id stays 0 when neither id nor
            // paper was given, and then nothing loads.
            if (Paper is null && _id > 0)
            {
                try { await LoadAsync(); }
                catch (CatalogUnavailableException) when (!_session.IsSignedIn)
                {
                    // Being signed out is the likely cause, so ask them to sign in rather than a bare
                    // "couldn't load".
                    ErrorMessage = Loc.T("Sign in to see this paper - it's free to create an account.");
                    // This leaves the lambda with Paper still null, so the plan check and offline
                    // refresh below are skipped.
                    return;
                }
            }
            if (Paper is not null)
            {
                // Lock the paper when the current plan (none when signed out) doesn't cover what it needs.
                string? myPlan = _session.IsSignedIn ? await _plans.GetCurrentPlanAsync() : null;
                // A signed-out user passes a null plan to Covers. The with-expression builds a new
                // row, so the lock is applied on every entry rather than carried over from the
                // tree row passed in. A plan that now covers a plan-locked paper (paid since) clears
                // the server's earlier refusal, so Start asks the server again.
                var covered = PlanService.Covers(myPlan, Paper.RequiredPlan);
                if (PlanIsLocked && covered) LockedMessage = null;
                Show(Paper with { IsLocked = !covered });
                await RefreshOfflineAsync();
            }
        }, Loc.T("We couldn't load this paper. Check your connection and try again."));
    }

    // ---- Download for offline ----

    [ObservableProperty] private bool _canDownload;
    [ObservableProperty] private bool _isDownloaded;
    [ObservableProperty] private string _offlineText = string.Empty; // "On this phone until …"

    private async Task RefreshOfflineAsync()
    {
        // Both flags are cleared first so that every early return leaves the download controls
        // hidden.
        CanDownload = IsDownloaded = false;
        // A missing FeatureFlags counts as on; only an explicit "off" hides downloads.
        if (_vault is null || Paper is null || !_session.IsSignedIn || _features?.IsOn("offline-papers") == false) return;
        var entry = await _vault.EntryAsync(Paper.Id);
        IsDownloaded = entry is not null;
        OfflineText = entry is null ? string.Empty : Loc.F("On this phone until {0:ddd d MMM} - you can take it without a connection.", entry.ExpiresUtc.ToLocalTime());
        // Downloading is offered only for a paper not yet saved and not blocked by either the plan
        // or the server.
        CanDownload = entry is null && !Paper.IsLocked && !HasLockedMessage;
    }

    [RelayCommand]
    private Task DownloadAsync() => RunAsync(async () =>
    {
        if (_vault is null || Paper is null) return;
        var (entry, error) = await _vault.DownloadAsync(Paper.Id, Paper.Name, ExamName, Paper.Time);
        if (entry is null) { await _dialogs.AlertAsync("Download", error ?? Loc.T("We couldn't download this paper."), "OK"); return; }
        // The state is refreshed before the toast so the screen already shows the saved copy when
        // the toast appears.
        await RefreshOfflineAsync();
        await _dialogs.ToastAsync(Loc.F("Saved on this phone until {0:ddd d MMM}", entry.ExpiresUtc.ToLocalTime()));
    }, Loc.T("We couldn't download this paper. Check your connection and try again."));

    [RelayCommand]
    private async Task RemoveDownloadAsync()
    {
        if (_vault is null || Paper is null) return;
        await _vault.RemoveAsync(Paper.Id);
        await RefreshOfflineAsync();
    }

    /// <summary>Fetch this paper from the live catalogue and show it like a tree row. The record's own
    /// required plan wins over the tree's; a failed fetch throws <see cref="CatalogUnavailableException"/>.</summary>
    private async Task LoadAsync()
    {
        var response = await _exams.Get(new IDPayload { Id = _id });
        if (response?.ResponseCode != "00" || response.Response is null)
            throw new CatalogUnavailableException();

        var record = response.Response;
        var required = PlanService.RequiredPlan(record.ExaminationTeirId);
        // NumberOfQuestions is used when it is above zero; otherwise the examination question
        // count is used instead.
        var questions = record.NumberOfQuestions > 0 ? record.NumberOfQuestions : record.NumberOfExaminationQuestions;
        if (string.IsNullOrEmpty(ExamName)) ExamName = record.ExaminationBodyName ?? string.Empty;   // keep a name we already had

        // The initial lock is simply "needs a plan"; OnAppearingAsync then recomputes it against
        // the user's actual plan.
        Paper = new PaperItem(record.Id, (record.Name?.Trim()) ?? Loc.T("Paper"),
            Loc.F("{0} questions · {1}", questions, ExamBodyViewModel.FormatTime(record.Examtime)),
            required is null ? Loc.T("Free") : Loc.F("{0} plan", required),
            required, required is null, required is not null,
            record.hasActiveCompetition ? (record.ActiveCompetition?.Count > 0
                ? string.Join(", ", record.ActiveCompetition) : null) : null, record.ExaminationTeirId,
            questions, record.Examtime);
    }

    private void Show(PaperItem paper)
    {
        Paper = paper;
        QuestionsText = paper.Questions == 1
            ? Loc.T("1 question")
            : Loc.F("{0} questions", paper.Questions);
        // A zero or negative time is shown as no limit.
        TimeText = paper.Time > System.TimeSpan.Zero
            ? ExamBodyViewModel.FormatTime(paper.Time)
            : Loc.T("No time limit");
        PlanNote = paper.IsFree
            ? Loc.T("Free for everyone")
            // Locked: name the plan it needs rather than saying it's included in theirs.
            : paper.IsLocked ? Loc.F("Included in the {0} plan", paper.RequiredPlan) : Loc.T("Included in your plan");
        StartText = !_session.IsSignedIn ? Loc.T("Sign in to start")
            : HasLockedMessage ? Loc.F("See the {0} plan", paper.RequiredPlan) : Loc.T("Start paper");
        // A free paper is never plan-locked, even when its row has IsLocked set.
        PlanIsLocked = !paper.IsFree && paper.IsLocked;
        // CanPractise also depends on PlanIsLocked and sign-in, and neither of those notifies it,
        // so it is raised by hand.
        OnPropertyChanged(nameof(CanPractise));
        Expectations = new List<string>
        {
            paper.Time > System.TimeSpan.Zero
                ? Loc.F("A {0} time limit, like the real paper. The timer starts when you begin.", TimeText)
                : Loc.T("No time limit - work at your own pace."),
            Loc.T("Your answers are saved as you go."),
            Loc.T("Submit when you're done to get your score and a breakdown of what to work on."),
            Loc.T("Or practise: no timer, and check each answer to see the right one and why (practice results don't count in competitions)."),
        };
        // Expectations is a plain property, so the view only sees the new list after this
        // notification.
        OnPropertyChanged(nameof(Expectations));
    }
}
