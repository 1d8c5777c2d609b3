using System.Collections.ObjectModel;
using System.Globalization;
using GalneZo.AppCore.Abstractions;
using GalneZo.AppCore.Exam;
using GalneZo.AppCore.Localization;
using GalneZo.AppCore.Services;
using GalneZo.Domain.Models.DatabaseModels.DrillModels;
using GalneZo.Domain.Models.DatabaseModels.QuestionReportModels;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace GalneZo.AppCore.ViewModels;

/// <summary>
/// Sitting a paper, or working through the daily drill or the review of questions got wrong before.
///
/// A drill or a review has no session of its own. What is said on each screen changes with it.
/// </summary>
public sealed partial class ExamScreenViewModel : ViewModelBase, IDisposable
{
    /// <summary>One sweep of the clock. Short enough that "59 seconds" does not sit there.</summary>
    public static TimeSpan DisplayTick { get; set; } = TimeSpan.FromSeconds(1);

    /// <summary>How often the answers are synced.</summary>
    private static readonly TimeSpan SyncEvery = TimeSpan.FromSeconds(10);

    private static readonly TimeSpan LowTime = TimeSpan.FromMinutes(5);

    private readonly ExamEngine _engine;
    private readonly INavigator _nav;
    private readonly IDialogService _dialogs;
    private readonly TimeProvider _clock;
    private readonly ISpeechService _speech;
    private readonly Client.Services.Interface.IntegrationServices.CoreApiService.IQuestionReportCoreApiService _reports;
    private ExamAttempt? _attempt;
    private readonly PaywallPrompts? _prompts;
    private readonly ReviewPrompts? _reviewPrompts;
    private readonly OfflineVault? _vault;
    private readonly ReminderSettings? _reminders;
    private long _offlineId;
    private ITimer? _tick;
    private ITimer? _sync;
    private long _examinationId;
    private PaperItem? _paper;
    private bool _submitting;
    private bool _loadingAnswer;
    private bool _practice;
    private bool _isReview;
    private readonly Client.Services.Interface.IntegrationServices.CoreApiService.IReviewCoreApiService? _reviewApi;
    private readonly Client.Services.Interface.IntegrationServices.CoreApiService.IDrillCoreApiService? _drillApi;
    private long _drillBodyId;

    /// <summary>
    /// Every optional service may be null. The feature it serves is then skipped, and a drill or
    /// review with nothing kept on the phone then ends on its error message.
    /// </summary>
    public ExamScreenViewModel(ExamEngine engine, INavigator nav, IDialogService dialogs,
        TimeProvider clock, ISpeechService speech,
        Client.Services.Interface.IntegrationServices.CoreApiService.IQuestionReportCoreApiService reports,
        Client.Services.Interface.IntegrationServices.CoreApiService.IReviewCoreApiService? review = null,
        Client.Services.Interface.IntegrationServices.CoreApiService.IDrillCoreApiService? drill = null,
        PaywallPrompts? prompts = null, ReviewPrompts? reviewPrompts = null,
        OfflineVault? vault = null, ReminderSettings? reminders = null)
    {
        _reminders = reminders;
        _vault = vault;
        _reviewPrompts = reviewPrompts;
        _prompts = prompts;
        _reviewApi = review;
        _drillApi = drill;
        _reports = reports;
        _engine = engine;
        _nav = nav;
        _dialogs = dialogs;
        _clock = clock;
        _speech = speech;
    }

    [ObservableProperty] bool _isOffline;

    /// <summary>The words tiled over the question.</summary>
    [ObservableProperty] string _watermarkText = string.Empty;
    [ObservableProperty] bool _hasUpsell;
    [ObservableProperty] string _upsellTitle = string.Empty;
    string _examName = string.Empty;

    /// <summary>One per option for single-choice and multiple-choice questions.</summary>
    public ObservableCollection<ChoiceItem> Choices { get; } = [];

    /// <summary>The question navigator: one cell per answerable question.</summary>
    public ObservableCollection<MapCell> MapCells { get; } = [];
    [ObservableProperty] string _paperName = string.Empty;
    [ObservableProperty] string _sectionText = string.Empty;
    [ObservableProperty] string _questionHtml = string.Empty;
    [ObservableProperty] string? _questionImage;
    [ObservableProperty] bool _hasQuestionImage;
    [ObservableProperty] string _instructionText = string.Empty;
    [ObservableProperty] bool _isSingleChoice;
    [ObservableProperty] bool _isMultipleChoice;
    [ObservableProperty] bool _isChoice;
    [ObservableProperty] bool _isTextAnswer;
    [ObservableProperty] bool _isLongText;
    [ObservableProperty] bool _isShortText;
    [ObservableProperty] bool _isNumeric;
    [ObservableProperty] bool _isInfo;
    [ObservableProperty] string _answerText = string.Empty;
    [ObservableProperty] bool _isRichText;
    [ObservableProperty] bool _isEditorReadOnly;
    [ObservableProperty] int _editorPage;

    /// <summary>The editor page for the current question and colour scheme.</summary>
    public string EditorHtml(bool dark) => AnswerEditor.PageHtml(AnswerText, dark, IsEditorReadOnly);

    /// <summary>The editor's answer, written back as plain text.</summary>
    public void SetEditorAnswer(string editorHtml)
    {
        var text = AnswerEditor.FromEditor(editorHtml);
        if (text != AnswerText)
        {
            AnswerText = text;
        }
    }

    [ObservableProperty] bool _isFlagged;
    [ObservableProperty] bool _isAnswerable;
    [ObservableProperty] double _progress;
    [ObservableProperty] string _progressText = string.Empty;
    [ObservableProperty] string _timerText = string.Empty;
    [ObservableProperty] string _timerDescription = string.Empty;
    [ObservableProperty] bool _isTimed;
    [ObservableProperty] bool _isLowTime;
    [ObservableProperty, NotifyPropertyChangedFor(nameof(HasSaveText))] string _saveText = string.Empty;
    public bool HasSaveText => SaveText.Length > 0;
    [ObservableProperty] bool _canGoBack;
    [ObservableProperty] bool _isLastItem;
    [ObservableProperty] string _nextText = Loc.T("Next");
    [ObservableProperty] bool _isMapOpen;
    [ObservableProperty] string _mapSummary = string.Empty;
    [ObservableProperty] bool _isRunning;
    [ObservableProperty] bool _isMarking;
    [ObservableProperty] bool _isDone;
    [ObservableProperty] bool _hasScore;
    [ObservableProperty] string _resultHeadline = string.Empty;
    [ObservableProperty] string _resultMessage = string.Empty;
    public bool IsResumed { get; private set; }

    /// <summary>
    /// A parameter of the wrong type is ignored. "examinationId" is read after "paper", so it wins
    /// when both are given.
    /// </summary>
    public override void ApplyParameters(IReadOnlyDictionary<string, object> parameters)
    {
        if (parameters.TryGetValue("paper", out var item) && item is PaperItem paper)
        {
            _paper = paper;
            _examinationId = paper.Id;
            PaperName = paper.Name;
        }
        if (parameters.TryGetValue("examinationId", out var id) && id is long value)
        {
            _examinationId = value;
        }
        if (parameters.TryGetValue("practice", out var practice) && practice is bool isPractice)
        {
            _practice = isPractice;
        }
        if (parameters.TryGetValue("review", out var review) && review is bool isReview)
        {
            _isReview = isReview;
        }
        if (parameters.TryGetValue("examBodyName", out var bodyValue) && bodyValue is string bodyName)
        {
            _examName = bodyName;
        }
        if (parameters.TryGetValue("offline", out var offlineValue) && offlineValue is long offlineId)
        {
            _offlineId = offlineId;
        }
        if (parameters.TryGetValue("drill", out var drillValue) && drillValue is long drillId)
        {
            _drillBodyId = drillId;
        }
    }

    public override async Task OnAppearingAsync()
    {
        // Coming back to a page already set up only restarts the timers. StartTimers does nothing
        // unless the paper is running, so a finished or marking screen stays still.
        if (_attempt is not null || IsDone || IsMarking)
        {
            StartTimers();
            return;
        }

        await RunAsync(async () =>
        {
            // Precedence is offline copy, then drill, then review, then the paper itself.
            if (_offlineId > 0)
            {
                // The engine's own copy is tried first. A copy from the vault starts a new
                // attempt, so IsResumed stays false for it.
                _attempt = await _engine.LoadOfflineAsync(_offlineId);
                IsResumed = _attempt is not null;
                if (_attempt is null && _vault is not null)
                {
                    var saved = await _vault.LoadAsync(_offlineId);
                    if (saved is not null)
                    {
                        _attempt = await _engine.StartOfflineAsync(saved);
                    }
                }
                if (_attempt is null)
                {
                    ErrorMessage = Loc.T("This offline copy has expired or isn't on this phone. Download it again when you're online.");
                    return;
                }
            }
            else if (_drillBodyId > 0)
            {
                // The same day's drill every tap, the answers kept until it is finished, so the
                // phone starts from what it has saved and only asks the server when there is
                // nothing saved.
                var day = DrillDayText(_clock);
                _attempt = await _engine.LoadDrillAsync(_drillBodyId, day);
                IsResumed = _attempt is not null;
                if (_attempt is null && _drillApi is not null)
                {
                    var drillResult = await _drillApi.Today(_drillBodyId, day);
                    var drill = drillResult?.Response;
                    if (drill is null)
                    {
                        ErrorMessage = Loc.T("We couldn't get today's drill. Check your connection and try again.");
                        return;
                    }

                    _attempt = await _engine.StartDrillAsync(drill);
                    if (_attempt is null)
                    {
                        // The server's message wins. Otherwise, a drill that has questions but
                        // gives no attempt is one already finished today.
                        ErrorMessage = drill.Message ?? (drill.Questions.Count > 0
                            ? Loc.T("That's today's drill done - see you tomorrow.")
                            : Loc.T("There's no drill for this exam today."));
                        return;
                    }
                    // Only a reply from the server sets the length. A drill picked up from the
                    // phone leaves it at 0, which is handled below.
                    DrillMinutes = drill.Minutes;
                }
                if (_attempt is null)
                {
                    ErrorMessage = Loc.T("We couldn't get today's drill. Please try again.");
                    return;
                }
            }
            else if (_isReview)
            {
                _attempt = _engine.Load(ExamEngine.ReviewAttemptId);
                IsResumed = _attempt is not null;
                // Without a review service and with nothing kept, this falls through to the
                // nothing-to-review message.
                if (_attempt is null && _reviewApi is not null)
                {
                    var due = await _reviewApi.Due(20);
                    // A null reply is passed on as an empty list of questions.
                    _attempt = await _engine.StartReviewAsync(due?.Response?.Questions ?? []);
                }
                if (_attempt is null)
                {
                    ErrorMessage = Loc.T("Nothing to review right now - well done.");
                    return;
                }
            }
            else
            {
                // Asked before StartOrResumeAsync, which always hands back an attempt, so this
                // tells an attempt already kept apart from one just made.
                IsResumed = _engine.Load(_examinationId) is not null;
                _attempt = await _engine.StartOrResumeAsync(_examinationId, _paper?.Name ?? PaperName,
                    string.Empty, _paper?.Time ?? TimeSpan.Zero, _practice);
                // An attempt with any saved answer also counts as resumed.
                IsResumed |= _attempt.Answers.Values.Any(a => a.HasAnswer);

                // Picking Submit returns false and this attempt carries on. The first TickAsync
                // below then finds no time left and, since some answers exist, submits them.
                if (IsResumed && await StartAgainAfterTimeRanOutAsync(_attempt))
                {
                    await _engine.ForgetAsync(_examinationId);
                    _attempt = await _engine.StartOrResumeAsync(_examinationId, _paper?.Name ?? PaperName,
                        string.Empty, _paper?.Time ?? TimeSpan.Zero, _practice, true);
                    IsResumed = false;
                }
            }

            // Taken from the attempt, not from the parameters, so a resumed attempt keeps its own
            // mode.
            IsReview = _attempt.IsReview;
            IsDrill = _attempt.IsDrill;
            IsOffline = _attempt.IsOffline;
            WatermarkText = _attempt.Watermark ?? string.Empty;

            if (IsDrill && DrillMinutes == 0)
            {
                // A drill picked up from the phone has no reply to say how long it runs,
                // so about 45 seconds a question stands in.
                DrillMinutes = Math.Max(1, (int)Math.Round(_attempt.AnswerableCount * DrillRules.SecondsPerQuestion / 60.0));
            }
            PaperName = _attempt.PaperName;
            IsPractice = _attempt.IsPractice;
            IsTimed = _attempt.IsTimed;

            BuildMap();
            ShowCurrent();
            IsRunning = true;
            StartTimers();
            if (IsResumed)
            {
                SaveText = Loc.T("Picked up where you left off");
            }
        }, Loc.T("We couldn't open this paper. Check your connection and try again."));

        // Every early return above sets its own message; this covers a run that ends with no
        // attempt and no message.
        if (_attempt is null && ErrorMessage is null)
        {
            ErrorMessage = Loc.T("We couldn't open this paper. Please try again.");
        }
        if (_attempt is not null)
        {
            // One sweep at once shows the clock before the first DisplayTick, and handles a paper
            // whose time ran out while it was closed.
            await TickAsync();
        }
    }

    public override Task OnDisappearingAsync()
    {
        StopTimers();
        // The timers stop before the last sync, so a periodic sync does not run alongside it.
        return _attempt is null ? Task.CompletedTask : _engine.SyncAsync(_attempt);
    }

    public override bool HandleBack()
    {
        // When nothing is running (finished, failed or marking), the ordinary back behaviour
        // applies.
        if (!IsRunning)
        {
            return false;
        }
        // The hardware control asks the same question the on-screen one does.
        _ = LeaveAsync();
        return true;
    }

    /// <summary>
    /// Null when the attempt has no questions. CurrentIndex is taken to be in range otherwise.
    /// </summary>
    private ExamQuestion? Current =>
        _attempt is { Questions.Count: > 0 } attempt ? attempt.Questions[attempt.CurrentIndex] : null;

    private void ShowCurrent()
    {
        if (_attempt is null || Current is not { } question)
        {
            return;
        }
        RefreshPractice(question);

        // Setting the controls below raises their change handlers; the flag keeps those
        // from saving anything until this returns.
        _loadingAnswer = true;

        var kind = question.Kind;
        var saved = _attempt.Answers.GetValueOrDefault(question.Id);

        QuestionHtml = QuestionKinds.DisplayHtml(question);
        QuestionImage = question.ImageUrl;
        HasQuestionImage = question.ImageUrl is not null;
        IsInfo = kind == AnswerKind.Info;
        IsAnswerable = question.IsAnswerable;
        IsSingleChoice = kind == AnswerKind.SingleChoice;
        IsMultipleChoice = kind == AnswerKind.MultipleChoice;
        IsChoice = IsSingleChoice || IsMultipleChoice;
        IsLongText = kind == AnswerKind.LongText || kind == AnswerKind.Code;
        IsNumeric = kind == AnswerKind.Numeric;
        // A numeric answer uses the short text box too, so it is saved through
        // OnAnswerTextChanged.
        IsShortText = kind == AnswerKind.ShortText || kind == AnswerKind.Numeric;
        IsTextAnswer = IsLongText || IsShortText;
        IsFlagged = saved?.Flagged ?? false;
        SaveText = saved?.HasAnswer == true ? Loc.T("Saved on this phone") : string.Empty;
        // Non-text kinds clear the box. With _loadingAnswer set, that clears nothing that is
        // saved.
        AnswerText = IsTextAnswer ? saved?.Text ?? string.Empty : string.Empty;

        // The editor reloads its own content when its page changes, and only then.
        IsRichText = kind == AnswerKind.LongText;
        // A checked answer is frozen: the editor is read-only and SaveAnswerAsync refuses to
        // change it.
        IsEditorReadOnly = saved?.IsChecked == true;
        EditorPage++;
        SectionText = question.IsAnswerable
            ? Loc.F("Question {0} of {1}", question.Number, _attempt.AnswerableCount)
            : Loc.T("Read this first");
        InstructionText = kind switch
        {
            AnswerKind.SingleChoice => Loc.T("Choose one answer."),
            AnswerKind.MultipleChoice => Loc.T("Choose all that apply."),
            AnswerKind.Numeric => Loc.T("Type a number."),
            AnswerKind.LongText => Loc.T("Write your answer."),
            AnswerKind.ShortText => Loc.T("Type your answer."),
            _ => string.Empty,
        };

        // The structured answer types.
        ShowStructured(question, saved);
        ResetReportFor(question.Id);

        Choices.Clear();
        if (IsChoice)
        {
            // A multiple-choice answer is stored as a joined list. A single-choice answer is
            // compared as the whole text below.
            var selected = AnswerFormat.SplitChoices(saved?.Text ?? string.Empty);

            // The options are shown in a stable shuffle, seeded by the session and the question,
            // so their order gives nothing away and stays the same each time the question is drawn.
            foreach (var option in StableShuffle(question.Options, _attempt.SessionId ^ question.Id))
            {
                Choices.Add(new ChoiceItem(option, question.OptionImages.GetValueOrDefault(option))
                {
                    IsSelected = IsSingleChoice ? saved?.Text == option : selected.Contains(option),
                });
            }
        }

        var index = _attempt.CurrentIndex;
        CanGoBack = index > 0;
        // Counts every page, information screens included, so an information screen can be the
        // last item.
        IsLastItem = index >= _attempt.Questions.Count - 1;
        NextText = IsLastItem ? Loc.T("Finish") : Loc.T("Next");

        // Exactly one cell marks the page being read, and it is read straight off the attempt.
        foreach (var cell in MapCells)
        {
            cell.IsCurrent = cell.Index == index;
        }

        UpdateProgress();
        _loadingAnswer = false;
    }

    /// <summary>
    /// The options in a random order that is the same every time this question is drawn,
    /// so the answer does not change shape under the student while they read it.
    /// </summary>
    internal static IEnumerable<string> StableShuffle(IReadOnlyList<string> options, long seed)
    {
        // The 64-bit seed is folded to 32 bits with its high half XORed into the low half before
        // the cast, so both ids count. For example, seed 0x1_0000_0002 becomes 0x1_0000_0003,
        // which casts to 3. ToList draws every key now, because enumerating the OrderBy again
        // would call random.Next afresh and give a different order.
        var random = new Random((int)(seed ^ seed >> 32));
        return options.OrderBy(_ => random.Next()).ToList();
    }

    // -- the question navigator ------------------------------------------------------------

    private void BuildMap()
    {
        MapCells.Clear();
        if (_attempt is null)
        {
            return;
        }
        // Only the answerable questions get a cell: the information screens carry nothing to
        // answer, and a column of "read me" squares would bury the ones that do.
        for (var index = 0; index < _attempt.Questions.Count; index++)
        {
            var question = _attempt.Questions[index];
            if (question.IsAnswerable)
            {
                // The cell keeps the index into Questions, not the question number, so going to it
                // lands on the right page even with information screens in between.
                MapCells.Add(new MapCell(index, question.Number));
            }
        }
        RefreshMap();
    }

    private void RefreshMap()
    {
        if (_attempt is null)
        {
            return;
        }
        foreach (var cell in MapCells)
        {
            var saved = _attempt.Answers.GetValueOrDefault(_attempt.Questions[cell.Index].Id);
            // Flagged outranks Answered, so a flagged answered question shows as flagged.
            cell.State = saved?.Flagged == true ? MapCellState.Flagged
                : saved?.HasAnswer == true ? MapCellState.Answered
                : MapCellState.NotAnswered;
            cell.IsCurrent = cell.Index == _attempt.CurrentIndex;
        }

        var answered = _attempt.AnsweredCount;
        var flagged = _attempt.FlaggedCount;
        // Flagged overlaps the other two counts: answered plus not answered makes the answerable
        // count.
        var left = _attempt.AnswerableCount - answered;
        MapSummary = Loc.F("{0} answered · {1} flagged · {2} not answered", answered, flagged, left);
    }

    private void UpdateProgress()
    {
        if (Current is { } question)
        {
            RefreshPractice(question);
        }
        if (_attempt is null)
        {
            return;
        }
        // With no answerable questions, Max avoids dividing by zero and Progress stays 0.
        var total = Math.Max(1, _attempt.AnswerableCount);
        Progress = (double)_attempt.AnsweredCount / total;
        ProgressText = Loc.F("{0} of {1} answered", _attempt.AnsweredCount, _attempt.AnswerableCount);
    }

    [RelayCommand]
    private async Task PickAsync(ChoiceItem choice)
    {
        // Taps are ignored once submitting has stopped the paper.
        if (_attempt is null || Current is not { } question || !IsRunning)
        {
            return;
        }

        if (IsSingleChoice)
        {
            foreach (var item in Choices)
            {
                item.IsSelected = ReferenceEquals(item, choice);
            }
        }
        else
        {
            choice.IsSelected = !choice.IsSelected;
        }

        // Choices are written back in paper order, so an answer never depends on the order
        // a student happened to tap them in.
        var answer = IsSingleChoice
            ? choice.Text
            : AnswerFormat.JoinChoices(question.Options.Where(o => Choices.Any(c => c.IsSelected && c.Text == o)));

        await SaveAnswerAsync(question, answer);
    }

    private async Task SaveAnswerAsync(ExamQuestion question, string? text)
    {
        // A checked answer cannot change. Redrawing from the saved answer undoes the tap or edit
        // on screen.
        var frozen = _attempt?.Answers.GetValueOrDefault(question.Id)?.IsChecked == true;
        if (frozen)
        {
            ShowCurrent();
            return;
        }
        await _engine.SetAnswerAsync(_attempt!, question.Id, text);

        SaveText = Loc.T("Saved on this phone");
        UpdateProgress();
        RefreshMap();
    }

    [RelayCommand]
    private async Task ToggleFlagAsync()
    {
        if (_attempt is null || Current is not { } question || !question.IsAnswerable)
        {
            return;
        }
        // The screen flips first, and the stored flag follows it.
        IsFlagged = !IsFlagged;
        await _engine.SetFlagAsync(_attempt, question.Id, IsFlagged);
        RefreshMap();
    }

    [RelayCommand]
    private async Task NextAsync()
    {
        if (_attempt is null)
        {
            return;
        }
        if (IsLastItem)
        {
            // Next on the last page opens the navigator; only SubmitAsync hands the paper in.
            OpenMap();
            return;
        }
        await GoToIndexAsync(_attempt.CurrentIndex + 1);
    }

    [RelayCommand]
    private Task BackAsync() =>
        _attempt is null || !CanGoBack
            ? Task.CompletedTask
            : GoToIndexAsync(_attempt.CurrentIndex - 1);

    [RelayCommand]
    private void OpenMap()
    {
        RefreshMap();
        IsMapOpen = true;
    }

    [RelayCommand]
    private void CloseMap() => IsMapOpen = false;

    [RelayCommand]
    private async Task GoToAsync(MapCell cell)
    {
        IsMapOpen = false;
        await GoToIndexAsync(cell.Index);
    }

    private async Task GoToIndexAsync(int index)
    {
        // Runs before the move, while the ordering question is still the current one.
        await KeepOrderOnLeaveAsync();
        await _engine.MoveToAsync(_attempt!, index);
        ShowCurrent();
    }

    [RelayCommand]
    private async Task LeaveAsync()
    {
        // The leading space lets the note be appended straight onto the message.
        var timerNote = _attempt?.IsTimed == true
            ? Loc.T(" The timer keeps running, like the real exam.")
            : string.Empty;
        if (!await _dialogs.ConfirmAsync(Loc.T("Leave this paper?"),
            Loc.F("Your answers are saved on this phone and you can finish later from this paper's page.{0}", timerNote),
            "Leave", Loc.T("Keep going")))
        {
            return;
        }

        IsMapOpen = false;
        StopTimers();

        if (_attempt is not null)
        {
            await _engine.SyncAsync(_attempt);

            if (_reminders is not null && IsReminderPaper)
            {
                // An untimed paper counts as having unlimited time, so it is never due soon. Less
                // than one day left counts as due soon.
                var timeLeft = _attempt.IsTimed ? _attempt.Remaining(_clock.GetUtcNow().UtcDateTime) : TimeSpan.MaxValue;
                await _reminders.PaperLeftAsync(new PaperProgress(
                    _attempt.ExaminationId, _attempt.PaperName,
                    _attempt.AnsweredCount, _attempt.AnswerableCount,
                    TimeRunsOutBeforeTomorrow: timeLeft < TimeSpan.FromDays(1)), _dialogs);
            }
        }

        await _nav.GoBackAsync();
    }

    /// <summary>
    /// A drill or a review is for the day it is said, and an offline copy is not one to be
    /// reminded about, so none of them asks anyone to sit down tomorrow to finish it.
    /// </summary>
    private bool IsReminderPaper => _attempt is not null && !_attempt.IsDrill && !_attempt.IsReview && !_attempt.IsOffline;

    /// <summary>
    /// A timed paper that came back after its clock ran out keeps its answers. Pick Start again
    /// to wipe those answers and begin with the full time, or Submit to have the current answers
    /// marked.
    /// </summary>
    private async Task<bool> StartAgainAfterTimeRanOutAsync(ExamAttempt attempt)
    {
        // Offered only for a timed paper sat for itself, with some but not all questions answered
        // and no time left. A paper with no answers is cleared by TickAsync, and a fully answered
        // one is submitted there.
        if (!attempt.IsTimed || attempt.IsDrill || attempt.IsReview || attempt.AnsweredCount == 0
            || attempt.AnsweredCount >= attempt.AnswerableCount
            || attempt.Remaining(_clock.GetUtcNow().UtcDateTime) > TimeSpan.Zero)
        {
            return false;
        }

        return await _dialogs.ConfirmAsync(Loc.T("Time ran out while you were away"),
            Loc.F("You answered {0} of {1}. Start the paper again with the full time, or submit those answers now?",
                attempt.AnsweredCount, attempt.AnswerableCount),
            Loc.T("Start again"), Loc.T("Submit"));
    }

    /// <summary>
    /// Finishing a paper is when there is something worth a reminder about - the score is on
    /// the screen.
    /// </summary>
    private async Task AfterResultAsync(bool offerReminders)
    {
        if (_reminders is not null && _attempt is not null && IsReminderPaper)
        {
            await _reminders.PaperFinishedAsync(_attempt.ExaminationId, offerReminders ? _dialogs : null);
        }
    }

    [RelayCommand]
    private async Task SubmitAsync()
    {
        if (_attempt is null)
        {
            return;
        }

        var unanswered = _attempt.AnswerableCount - _attempt.AnsweredCount;

        // The wording differs for none, one, or several questions left unanswered.
        var asked = unanswered switch
        {
            0 => Loc.T("You've answered every question. Submit now?"),
            1 => Loc.T("1 question is not answered. You can still go back. Submit anyway?"),
            _ => Loc.F("{0} questions are not answered. You can still go back. Submit anyway?", unanswered),
        };

        if (IsDrill)
        {
            asked = unanswered == 0
                ? Loc.T("That's every question checked. Finish?")
                : Loc.F("{0} not checked yet - you can finish them later today. Finish?", unanswered);
        }
        else if (IsReview)
        {
            asked = unanswered == 0
                ? Loc.T("That's every question checked. Finish?")
                : Loc.F("{0} not checked yet - they stay in your deck. Finish?", unanswered);
        }

        if (!await _dialogs.ConfirmAsync(
            IsDrill ? Loc.T("Finish drill?")
                : IsReview ? Loc.T("Finish review?")
                : Loc.T("Submit paper?"),
            asked,
            HasNoSession ? "Finish" : "Submit", Loc.T("Go back")))
        {
            return;
        }

        await SubmitNowAsync();
    }

    private async Task SubmitNowAsync()
    {
        // Guards against a second hand-in, such as a tap on Submit racing the clock running out.
        if (_submitting || _attempt is null)
        {
            return;
        }
        _submitting = true;

        // The order shown is stored before the attempt goes to the engine.
        await KeepOrderOnLeaveAsync();
        IsMapOpen = false;
        // The timers stop first, so no tick can start another submission while marking is under
        // way.
        StopTimers();
        IsRunning = false;
        IsMarking = true;
        ErrorMessage = null;

        try
        {
            var result = await _engine.SubmitAsync(_attempt);
            switch (result.Outcome)
            {
                case SubmitOutcome.Marked:
                    // The upsell is worked out before IsDone shows the result screen.
                    await OfferPlansAsync();

                    HasScore = true;
                    ResultHeadline = result.Headline ?? $"{result.Percentage}%";
                    ResultMessage = Loc.T("See which questions you got right and what to work on next.");
                    IsMarking = false;
                    IsDone = true;

                    // Practice results never ask for a review. When a review is asked for, the
                    // reminder step runs without dialogs, so only one prompt shows at a time.
                    var happy = !IsPractice && ReviewPrompts.IsGoodResult(result.Percentage, null);
                    if (happy)
                    {
                        await HappyMomentAsync();
                    }

                    await AfterResultAsync(offerReminders: !happy);
                    break;

                case SubmitOutcome.Reviewed:
                {
                    ResultHeadline = result.Headline ?? string.Empty;
                    ResultMessage = result.Message ?? string.Empty;
                    IsMarking = false;
                    IsDone = true;

                    // A drill scored well enough, with every question checked, is a good moment too.
                    if (IsDrill && result.Percentage >= 75 && _attempt.Questions
                            .Where(q => q.IsAnswerable)
                            .All(q => _attempt.Answers.GetValueOrDefault(q.Id)?.IsChecked == true))
                    {
                        await HappyMomentAsync();
                    }
                    break;
                }

                // No score yet, so HasScore stays false.
                case SubmitOutcome.StillMarking:
                    ResultHeadline = Loc.T("Submitted");
                    ResultMessage = result.Message ?? string.Empty;
                    IsMarking = false;
                    IsDone = true;
                    await AfterResultAsync(offerReminders: true);
                    break;

                // The paper goes back to running with its timers. The time left is read from the
                // attempt on the next sweep, so it kept counting through the failed attempt.
                default:
                    IsMarking = false;
                    IsRunning = true;
                    ErrorMessage = result.Message;
                    StartTimers();
                    break;
            }
        }
        catch
        {
            IsMarking = false;
            IsRunning = true;
            ErrorMessage = Loc.T("We couldn't submit just now. Your answers are safe on this phone - try again.");
            StartTimers();
        }
        finally
        {
            // Cleared in every case, so another try can be made after a failure.
            _submitting = false;
        }
    }

    [RelayCommand]
    private Task DoneAsync() => _nav.GoBackAsync();

    /// <summary>
    /// A good result - a marked paper that ReviewPrompts counts as good, or a drill checked
    /// well enough on the phone - is the moment to ask for a review.
    /// </summary>
    private async Task HappyMomentAsync()
    {
        if (_reviewPrompts is not null)
        {
            await _reviewPrompts.HappyMomentAsync();
        }
    }

    /// <summary>
    /// After a real sitting, offers plans. Practice, review and drill are excluded.
    /// </summary>
    private async Task OfferPlansAsync()
    {
        if (_prompts is null || IsPractice || IsReview || IsDrill)
        {
            return;
        }
        try
        {
            // A failed prompt only hides the upsell; the result still shows.
            HasUpsell = await _prompts.ShowAfterResultAsync();
            UpsellTitle = _examName.Length > 0
                ? Loc.F("Want every paper in {0}?", _examName)
                : Loc.T("Want every paper?");
        }
        catch
        {
            HasUpsell = false;
        }
    }

    [RelayCommand]
    private Task SeePlansAsync() => _nav.GoToAsync("plans", new Dictionary<string, object>
    {
        ["paywallSource"] = "after-result",
        ["examBodyName"] = _examName,
    });

    [RelayCommand]
    private async Task SeeResultAsync()
    {
        // Read before leaving the page. It is 0 when there is no attempt.
        var sessionId = _attempt?.SessionId ?? 0;
        await _nav.GoBackAsync();
        await _nav.GoToAsync("result", new Dictionary<string, object> { ["sessionId"] = sessionId });
    }

    private void StartTimers()
    {
        if (!IsRunning || _attempt is null)
        {
            return;
        }

        // ??= keeps at most one timer of each kind across repeated appearances.
        _tick ??= _clock.CreateTimer(_ => _ = TickAsync(), null, DisplayTick, DisplayTick);
        // The callback holds the attempt as it was when the timer was made.
        _sync ??= _clock.CreateTimer(_ => _ = _engine.SyncAsync(_attempt), null, SyncEvery, SyncEvery);
    }

    private void StopTimers()
    {
        _tick?.Dispose();
        _tick = null;
        _sync?.Dispose();
        _sync = null;
    }

    /// <summary>One sweep of the clock: repaints the time left and submits when it runs out.</summary>
    internal async Task TickAsync()
    {
        if (_attempt is null || !IsRunning)
        {
            return;
        }
        if (!_attempt.IsTimed)
        {
            TimerText = string.Empty;
            return;
        }

        var remaining = _attempt.Remaining(_clock.GetUtcNow().UtcDateTime);
        // An hour or more shows as h:mm:ss, less as mm:ss.
        TimerText = remaining.TotalHours >= 1
            ? remaining.ToString(@"h\:mm\:ss")
            : remaining.ToString(@"mm\:ss");

        // Rounded up: 4:01 shows as 5 minutes, 1:30 as 2, and anything up to 1:00 as less than a
        // minute.
        var minutes = (int)Math.Ceiling(remaining.TotalMinutes);
        TimerDescription = minutes <= 1 ? Loc.T("Less than a minute left") : Loc.F("{0} minutes left", minutes);

        // The low-time flag turns on at exactly five minutes.
        IsLowTime = remaining <= LowTime;
        if (remaining <= TimeSpan.Zero)
        {
            if (_attempt.AnsweredCount == 0)
            {
                // Nothing was sat, so there is nothing to mark and no mark to give.
                StopTimers();
                IsRunning = false;
                IsDone = true;
                ResultHeadline = Loc.T("Time's up");
                ResultMessage = Loc.T("No answers were given, so there's nothing to mark. You can start the paper again.");
                await _engine.ForgetAsync(_attempt.ExaminationId);
            }
            else
            {
                await SubmitNowAsync();
            }
        }
    }

    public void Dispose() => StopTimers();

    // -- drill, review and practice -------------------------------------------------------

    [ObservableProperty, NotifyPropertyChangedFor(nameof(ModeText), nameof(SubmitText))] bool _isDrill;
    [ObservableProperty, NotifyPropertyChangedFor(nameof(ModeText))] int _drillMinutes;

    /// <summary>A drill or a review is sat without a session.</summary>
    private bool HasNoSession => IsReview || IsDrill;

    /// <summary>The local day a drill belongs to.</summary>
    public static string DrillDayText(TimeProvider clock) =>
        clock.GetLocalNow().ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

    [ObservableProperty, NotifyPropertyChangedFor(nameof(ModeText), nameof(SubmitText))]
    public partial bool IsReview { get; set; }

    public string SubmitText =>
        IsDrill ? Loc.T("Finish drill")
        : IsReview ? Loc.T("Finish review")
        : Loc.T("Submit paper");

    [ObservableProperty, NotifyPropertyChangedFor(nameof(ModeText))] bool _isPractice;

    public string ModeText =>
        IsDrill
            ? DrillMinutes > 0 ? Loc.F("Daily drill · about {0} min", DrillMinutes) : Loc.T("Daily drill")
        : IsReview ? Loc.T("Review · questions you got wrong before")
        : IsPractice ? Loc.T("Practice · answers shown as you go")
        : string.Empty;

    [ObservableProperty] bool _canCheck;
    [ObservableProperty] bool _hasFeedback;
    [ObservableProperty] string _feedbackTitle = string.Empty;
    [ObservableProperty] string _feedbackAnswer = string.Empty;
    [ObservableProperty] string _feedbackExplanation = string.Empty;
    [ObservableProperty] bool _hasFeedbackExplanation;
    [ObservableProperty] bool _feedbackIsCorrect;
    [ObservableProperty] bool _feedbackIsWrong;

    [RelayCommand]
    private Task CheckAsync() => RunAsync(async () =>
    {
        if (_attempt is null || Current is not { } question || !CanCheck)
        {
            return;
        }
        // A null result means the question was not checked. The answer stays saved and can still
        // be checked.
        if (await _engine.CheckAsync(_attempt, question.Id) is null)
        {
            await _dialogs.ToastAsync(Loc.T("Couldn't check just now - your answer is saved. Try again in a moment."));
            return;
        }
        RefreshPractice(question);
        // The checked answer is frozen, so the editor reloads read-only.
        IsEditorReadOnly = true;
        EditorPage++;
        RefreshMap();
    }, null);

    /// <summary>What a practice paper says about the current question once it has been checked.</summary>
    private void RefreshPractice(ExamQuestion question)
    {
        var saved = _attempt?.Answers.GetValueOrDefault(question.Id);
        var check = saved?.Check;
        // Checking is offered only in practice, on an answerable question with an answer that has
        // not been checked yet.
        CanCheck = IsPractice && question.IsAnswerable && saved is { HasAnswer: true } && check is null;
        HasFeedback = check is not null;
        if (check is null)
        {
            FeedbackTitle = FeedbackAnswer = FeedbackExplanation = string.Empty;
            HasFeedbackExplanation = FeedbackIsCorrect = FeedbackIsWrong = false;
            return;
        }

        FeedbackIsCorrect = check.IsCorrect == true;
        FeedbackIsWrong = check.IsCorrect == false;
        // No verdict means the answer is not marked automatically, so the model answer is offered
        // for comparison.
        FeedbackTitle = check.IsCorrect switch
        {
            true => Loc.T("Correct"),
            false => Loc.T("Not quite"),
            null => Loc.T("Compare with the model answer"),
        };
        FeedbackAnswer = PracticeAnswerText.For(question, check.CorrectAnswer);
        FeedbackExplanation = PracticeAnswerText.Plain(check.Explanation);
        HasFeedbackExplanation = FeedbackExplanation.Length > 0;
    }

    // -- reporting a question -------------------------------------------------------------

    private long _reportQuestionId;
    private long _reportMessageQuestionId;

    public ObservableCollection<ReportReason> ReportReasons { get; } =
        new(QuestionReportReasons.Labels.Select(r => new ReportReason(r.Key, r.Value)));

    [ObservableProperty] bool _isReportOpen;
    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(SendReportCommand))] bool _hasReportReason;
    [ObservableProperty] string _reportComment = string.Empty;
    [ObservableProperty] bool _isSendingReport;
    [ObservableProperty, NotifyPropertyChangedFor(nameof(HasReportMessage))] string _reportMessage = string.Empty;
    public bool HasReportMessage => ReportMessage.Length > 0;

    [RelayCommand]
    private void OpenReport()
    {
        if (Current is not { } q)
        {
            return;
        }
        _reportQuestionId = q.Id;
        // Each opening starts with no reason picked and no comment.
        foreach (var r in ReportReasons) r.IsSelected = false;
        HasReportReason = false;
        ReportComment = string.Empty;
        IsReportOpen = true;
    }

    [RelayCommand]
    private void CloseReport() => IsReportOpen = false;

    [RelayCommand]
    private void PickReason(ReportReason reason)
    {
        foreach (var r in ReportReasons)
        {
            r.IsSelected = ReferenceEquals(r, reason);
        }
        HasReportReason = true;
    }

    private bool CanSendReport() => HasReportReason && !IsSendingReport;

    [RelayCommand(CanExecute = nameof(CanSendReport))]
    private async Task SendReportAsync()
    {
        var chosen = ReportReasons.FirstOrDefault(r => r.IsSelected);
        // A report id of 0 means the sheet was never opened.
        if (chosen is null || _reportQuestionId == 0)
        {
            return;
        }

        IsSendingReport = true;

        try
        {
            // A comment that is only whitespace is sent as null. Otherwise it is trimmed and cut
            // to at most 1000 characters.
            var comment = string.IsNullOrWhiteSpace(ReportComment) ? null : ReportComment.Trim();
            if (comment?.Length > 1000)
            {
                comment = comment[..1000];
            }

            var (sent, message) = await _reports.Submit(_reportQuestionId, chosen.Code, comment);
            // Remembers which question the message belongs to, so ResetReportFor keeps it only
            // there.
            _reportMessageQuestionId = _reportQuestionId;

            // The sheet may have moved on while the report was sending - only say it
            // about the question it is said about.
            ReportMessage = Current?.Id == _reportQuestionId ? message : string.Empty;
            if (sent)
            {
                // On failure the sheet stays open so the student can send it again.
                IsReportOpen = false;
            }
        }
        finally
        {
            IsSendingReport = false;
        }
    }

    /// <summary>
    /// The report sheet closes on navigation away, and a message for one question would survive to the next otherwise.
    /// </summary>
    private void ResetReportFor(long questionId)
    {
        if (_reportQuestionId != questionId)
        {
            IsReportOpen = false;
        }
        if (_reportMessageQuestionId != questionId)
        {
            ReportMessage = string.Empty;
        }
    }

    // -- the structured, picture and spoken answer types -----------------------------------

    [ObservableProperty] bool _isPickRows;
    [ObservableProperty] bool _isOrdering;
    [ObservableProperty] bool _isCloze;
    [ObservableProperty] bool _isHotspot;
    [ObservableProperty] bool _isSketch;
    [ObservableProperty] bool _isSpokenAnswer;
    [ObservableProperty] bool _isCode;
    public ObservableCollection<PickRow> PickRows { get; } = [];
    public ObservableCollection<OrderRow> OrderRows { get; } = [];
    public ObservableCollection<ClozeBlankItem> ClozeBlanks { get; } = [];
    public ObservableCollection<HotspotItem> HotspotItems { get; } = [];

    /// <summary>What the open PickRows offer, in the order an answer names them by.</summary>
    private List<IdText> _matchOptions = [];

    /// <summary>The parts of the open cloze, in order: statement, blank, statement, ...</summary>
    private List<ClozePart> _clozeParts = [];
    [ObservableProperty] string _pickPrompt = string.Empty;
    [ObservableProperty] string _clozeHtml = string.Empty;
    [ObservableProperty] string _numericUnit = string.Empty;
    [ObservableProperty] bool _hasNumericUnit;

    /// <summary>
    /// The question text is hidden for a spoken question, a cloze (whose text is shown with
    /// its blanks) and a question shown as a rich page.
    /// </summary>
    [ObservableProperty] bool _isQuestionTextVisible = true;

    /// <summary>Whether the question is shown as a rich web page.</summary>
    [ObservableProperty] bool _isRichHtml;

    /// <summary>The text of a screen with nothing to answer.</summary>
    [ObservableProperty] bool _isInfoTextVisible;

    /// <summary>
    /// How the question itself is presented - read aloud, played as a recording or a video -
    /// not how it is answered.
    /// </summary>
    [ObservableProperty] bool _isSpokenQuestion;
    [ObservableProperty] bool _isRecordingQuestion;
    [ObservableProperty] bool _isVideoQuestion;
    [ObservableProperty] string? _mediaUrl;
    [ObservableProperty] bool _hasMedia;
    [ObservableProperty] bool _isSpeaking;
    [ObservableProperty] bool _isListening;
    [ObservableProperty] string _recognizedText = string.Empty;
    [ObservableProperty] bool _hasRecognizedText;
    [ObservableProperty] string _listenText = "Start speaking";

    /// <summary>
    /// A device without a recogniser has no control at all, only its typed box.
    /// </summary>
    public bool IsTypedSpokenAnswer => IsSpokenAnswer && !_speech.CanListen;
    public bool IsRecordableSpokenAnswer => IsSpokenAnswer && _speech.CanListen;
    public bool CanStartListening => IsRecordableSpokenAnswer && !IsListening;

    /// <summary>
    /// The words area shows while the student can see them - read back or typed - and is
    /// told what to do until then, rather than sitting empty between control and answer.
    /// </summary>
    public bool ShowSpokenText => IsSpokenAnswer && (IsListening || HasRecognizedText || IsTypedSpokenAnswer);
    [RelayCommand]
    private void StopListening() => _listenCts?.Cancel();

    /// <summary>English variety to ask the phone for: the current culture's when it is English, else US English.</summary>
    private static string? ExamSpeechLanguage()
    {
        // Any non-English culture asks for US English. An English culture asks for its own
        // variety.
        if (CultureInfo.CurrentCulture.TwoLetterISOLanguageName != "en")
        {
            return @"en-US";
        }
        return CultureInfo.CurrentCulture.Name;
    }

    /// <summary>The strokes of the sketch answer, restored when the question is shown again.</summary>
    [ObservableProperty] List<List<SketchPoint>> _sketchStrokes = [];

    private void ShowStructured(ExamQuestion question, SavedAnswer? saved)
    {
        var kind = question.Kind;
        var answer = saved?.Text ?? string.Empty;

        var present = question.Presentation;
        var spoken = present == QuestionPresentation.Spoken;
        // A spoken question that comes with a recording is played, not read aloud.
        var audioQuestion = spoken && question.AudioUrl is not null;
        IsSpokenQuestion = spoken && !audioQuestion;
        // A recording is played when presentation is Recording, when a spoken question has audio,
        // or when no presentation is set on an answerable question. An audio URL is needed in
        // every case.
        IsRecordingQuestion = (present is QuestionPresentation.Recording || audioQuestion
            || (present == default && question.IsAnswerable)) && question.AudioUrl is not null;
        IsVideoQuestion = present == QuestionPresentation.Video && question.VideoUrl is not null;
        // A video takes the media slot ahead of a recording.
        MediaUrl = IsVideoQuestion ? question.VideoUrl : IsRecordingQuestion ? question.AudioUrl : null;
        HasMedia = MediaUrl is not null;

        // A spoken question and a cloze are never shown as a rich page.
        IsRichHtml = StructuredAnswers.NeedsWebView(question.Html) && !spoken && kind != AnswerKind.Cloze;

        IsQuestionTextVisible = question.IsAnswerable && !spoken && kind != AnswerKind.Cloze && !IsRichHtml;
        IsInfoTextVisible = !question.IsAnswerable && !IsRichHtml;
        if (kind == AnswerKind.Hotspot)
        {
            HasQuestionImage = false; // the image is the question's, and the tiles are its answers
        }

        // Matching and table-grid questions share the same rows of pickers.
        IsPickRows = kind == AnswerKind.Matching || kind == AnswerKind.TableGrid;
        IsOrdering = kind == AnswerKind.Ordering;
        IsCloze = kind == AnswerKind.Cloze;
        IsHotspot = kind == AnswerKind.Hotspot;
        IsSketch = kind == AnswerKind.Sketch;
        IsSpokenAnswer = kind == AnswerKind.Recording;
        IsCode = kind == AnswerKind.Code;

        PickRows.Clear();
        OrderRows.Clear();
        ClozeBlanks.Clear();
        HotspotItems.Clear();
        HasNumericUnit = false;

        switch (kind)
        {
            case AnswerKind.Matching:
                var (left, right) = StructuredAnswers.Matching(question.StructuredData);
                // Kept so that SavePickRows can turn a row's picked index back into an option id.
                // The index lines up with the labels list.
                _matchOptions = right;
                var pairs = StructuredAnswers.ParsePairs(answer);
                var labels = right.Select(o => o.Text).ToList();
                PickPrompt = Loc.T("Choose a match for each item.");
                foreach (var item in left)
                {
                    var chosen = pairs.TryGetValue(item.Id, out var option)
                        ? right.FindIndex(o => o.Id == option) : -1;
                    PickRows.Add(new PickRow(item.Id, item.Text, labels, chosen, SavePickRows));
                }
                break;

            case AnswerKind.TableGrid:
                var (rows, columns) = StructuredAnswers.TableGrid(question.StructuredData);
                // A table-grid column is both its own id and its own label.
                _matchOptions = columns.Select(c => new IdText(c, c)).ToList();
                var chosenColumns = StructuredAnswers.ParsePairs(answer);
                PickPrompt = Loc.T("Choose the right column for each row.");
                foreach (var row in rows)
                {
                    var chosen = chosenColumns.TryGetValue(row.Id, out var column) ? columns.IndexOf(column) : -1;
                    PickRows.Add(new PickRow(row.Id, row.Text, columns, chosen, SavePickRows));
                }
                break;

            case AnswerKind.Ordering:
                foreach (var item in StructuredAnswers.RestoreOrder(StructuredAnswers.OrderingItems(question.StructuredData), answer))
                {
                    OrderRows.Add(new OrderRow(item));
                }
                RenumberOrder();
                break;

            case AnswerKind.Cloze:
                _clozeParts = StructuredAnswers.ClozeParts(question.Html);
                ClozeHtml = StructuredAnswers.ClozeDisplay(_clozeParts);
                var entered = StructuredAnswers.ClozeValues(_clozeParts, answer);
                // One blank per value, numbered from 1.
                for (var index = 0; index < entered.Count; index++)
                {
                    ClozeBlanks.Add(new ClozeBlankItem(index + 1, entered[index], SaveCloze));
                }
                break;

            case AnswerKind.Hotspot:
                foreach (var area in StructuredAnswers.Hotspots(question.StructuredData))
                {
                    // A hotspot answer is the id of the chosen area.
                    HotspotItems.Add(new HotspotItem(area) { IsSelected = area.Id == answer });
                }
                break;

            case AnswerKind.Sketch:
                // Copies of the saved strokes, so drawing changes these lists, not the saved ones.
                SketchStrokes = saved?.Strokes?.Select(s => s.ToList()).ToList() ?? [];
                break;

            case AnswerKind.Recording:
                RecognizedText = answer;
                HasRecognizedText = answer.Length > 0;
                ListenText = HasRecognizedText ? Loc.T("Record again") : Loc.T("Start speaking");
                break;

            case AnswerKind.Numeric:
                NumericUnit = StructuredAnswers.NumericUnit(question.StructuredData);
                HasNumericUnit = NumericUnit.Length > 0;
                break;

            case AnswerKind.Code:
                // An unanswered code question starts from the code the question comes with.
                if (string.IsNullOrEmpty(answer))
                {
                    var (_, source) = StructuredAnswers.Code(question.StructuredData);
                    // _loadingAnswer is already set by ShowCurrent, so the starter code fills the
                    // box without being saved as an answer. It is saved only once the student
                    // edits it.
                    _loadingAnswer = true;
                    AnswerText = source;
                }
                break;
        }

        // Structured kinds replace the instruction set in ShowCurrent; other kinds keep it.
        InstructionText = kind switch
        {
            AnswerKind.Matching or AnswerKind.TableGrid => PickPrompt,
            AnswerKind.Ordering => Loc.T("Put these in the right order with the arrows."),
            AnswerKind.Cloze => Loc.T("Fill in each blank."),
            AnswerKind.Hotspot => Loc.T("Tap the right area of the picture."),
            AnswerKind.Sketch => Loc.T("Draw your answer. It saves after every stroke."),
            AnswerKind.Recording => Loc.T("Speak your answer. It's turned into text on this phone."),
            AnswerKind.Code => Loc.T("Write your code."),
            _ => InstructionText,
        };
    }

    /// <summary>Writes the PickRows back as pairs of row and chosen option, in paper order.</summary>
    private void SavePickRows()
    {
        if (_loadingAnswer || Current is not { } question)
        {
            return;
        }
        // Only rows with an option chosen are written.
        var answer = StructuredAnswers.JoinPairs(PickRows
            .Where(row => row.SelectedIndex >= 0 && row.SelectedIndex < _matchOptions.Count)
            .Select(row => new KeyValuePair<string, string>(row.Id, _matchOptions[row.SelectedIndex].Id)));
        SaveAnswerAsync(question, answer);
    }

    [RelayCommand]
    private Task MoveUpAsync(OrderRow? row) => MoveAsync(row, -1);

    [RelayCommand]
    private Task MoveDownAsync(OrderRow? row) => MoveAsync(row, +1);

    private async Task MoveAsync(OrderRow? row, int offset)
    {
        // A null row or a row not in the list gives -1. Moving past the top or bottom does
        // nothing.
        var index = row is null ? -1 : OrderRows.IndexOf(row);
        var target = index + offset;
        if (index < 0 || target < 0 || target >= OrderRows.Count || Current is not { } question)
        {
            return;
        }
        OrderRows.Move(index, target);
        RenumberOrder();
        await SaveAnswerAsync(question,
            StructuredAnswers.JoinOrder(OrderRows.Select(r => r.Item)));
    }

    private void RenumberOrder()
    {
        for (var index = 0; index < OrderRows.Count; index++)
        {
            OrderRows[index].Position = index + 1;
            OrderRows[index].CanMoveUp = index > 0;
            OrderRows[index].CanMoveDown = index < OrderRows.Count - 1;
        }
    }

    /// <summary>
    /// Writes out the order an ordering list is showing before the page moves on, when nothing
    /// has been saved for it yet, so the order the student left it in is kept.
    /// </summary>
    private async Task KeepOrderOnLeaveAsync()
    {
        // Only when nothing is saved yet. After that, every move saves the order itself.
        if (_attempt is not null
            && Current is { Kind: AnswerKind.Ordering } question
            && OrderRows.Count > 0
            && _attempt.Answers.GetValueOrDefault(question.Id)?.HasAnswer != true)
        {
            await _engine.SetAnswerAsync(_attempt, question.Id,
                StructuredAnswers.JoinOrder(OrderRows.Select(r => r.Item)));
        }
    }

    private void SaveCloze()
    {
        if (_loadingAnswer || Current is not { } question)
        {
            return;
        }
        var values = ClozeBlanks.Select(blank => blank.Value ?? string.Empty).ToList();
        // When every blank is empty, an empty answer is saved rather than a pattern of empty
        // blanks.
        var answer = values.All(string.IsNullOrWhiteSpace)
            ? string.Empty
            : StructuredAnswers.ClozeAnswer(_clozeParts, values);
        SaveAnswerAsync(question, answer);
    }

    /// <summary>One tile was tapped: every other tile loses the mark, and the tapped tile is the answer.</summary>
    [RelayCommand]
    private async Task PickRegionAsync(HotspotItem region)
    {
        if (Current is not { } question || !IsRunning)
        {
            return;
        }
        foreach (var item in HotspotItems)
        {
            item.IsSelected = ReferenceEquals(item, region);
        }
        await SaveAnswerAsync(question, region.Id);
    }

    /// <summary>
    /// Keeps the strokes and the drawing together, so the answer restores the picture.
    /// A blank sketch is saved as no answer and no picture.
    /// </summary>
    [RelayCommand]
    private async Task SaveSketchAsync(SketchCapture capture)
    {
        if (_attempt is null || Current is not { Kind: AnswerKind.Sketch } question)
        {
            return;
        }
        // No strokes or no image counts as a blank sketch.
        var blank = capture.Strokes.Count == 0 || string.IsNullOrEmpty(capture.PngBase64);
        // The text answer is a fixed note. The drawing goes as the image, and the strokes go with
        // it.
        await _engine.SetAnswerAsync(_attempt, question.Id, blank ? string.Empty : "see image for ImageAnswer for answer",
            blank ? null : capture.PngBase64, capture.Strokes);
        SaveText = Loc.T("Saved on this phone");
        UpdateProgress();
        RefreshMap();
    }

    [RelayCommand]
    private async Task PlayQuestionAsync()
    {
        if (Current is not { } question || IsSpeaking)
        {
            return;
        }
        // A second read cannot start over one already playing.
        IsSpeaking = true;
        try
        {
            await _speech.SpeakAsync(StructuredAnswers.PlainText(question.Html), CancellationToken.None);
        }
        catch
        {
            ErrorMessage = Loc.T("This phone couldn't read the question aloud. Check its text-to-speech settings.");
        }
        finally
        {
            IsSpeaking = false;
        }
    }

    /// <summary>
    /// Listens once and writes the words down, rather than holding a key down for as long
    /// as the student wants to talk. The words show as they arrive, and what was heard
    /// is saved when listening ends.
    /// </summary>
    [RelayCommand]
    private async Task RecordAnswerAsync()
    {
        if (Current is not { } question || question.Kind != AnswerKind.Recording || IsListening)
        {
            return;
        }
        ErrorMessage = null;
        // The words from before are kept so that a cancelled, failed or empty listen puts them
        // back instead of losing the earlier answer.
        var before = RecognizedText;
        IsListening = true;
        ListenText = Loc.T("Listening - speak now");
        // StopListening cancels through this source.
        _listenCts = new CancellationTokenSource();

        // The words arrive on whichever thread the recogniser reports from, so they are
        // posted back to the page's own thread when there is one.
        var ui = SynchronizationContext.Current;
        try
        {
            // Partial words appear through OnHeard while listening. OnRecognizedTextChanged
            // ignores changes while IsListening is set, so partial words are never saved.
            var spoken = await _speech.ListenAsync(_listenCts.Token,
                words => { if (ui is null) OnHeard(words); else ui.Post(_ => OnHeard(words), null); }, ExamSpeechLanguage());
            if (!string.IsNullOrWhiteSpace(spoken))
            {
                // Written back as plain text: the student corrects it like a typed answer,
                // and the marking works on words, not on whatever markup came out of them.
                RecognizedText = spoken.Trim();
                HasRecognizedText = true;
                // IsListening is still true here, so setting RecognizedText above did not save
                // through the change handler; the answer is saved explicitly instead.
                await SaveAnswerAsync(question, RecognizedText);
                SaveText = Loc.T("Recording finished - check the words and correct them if needed.");
            }
            else
            {
                RecognizedText = before;
                ErrorMessage = Loc.T("We didn't catch that. Check the microphone permission and try again.");
            }
        }
        catch (OperationCanceledException)
        {
            RecognizedText = before;
        }
        catch
        {
            RecognizedText = before;
            ErrorMessage = Loc.T("We didn't catch that. Check the microphone permission and try again.");
        }
        finally
        {
            _listenCts.Dispose();
            _listenCts = null;
            // IsListening is cleared last, after RecognizedText has been put back, so restoring
            // the words never reaches OnRecognizedTextChanged as a hand correction to save.
            IsListening = false;
            ListenText = HasRecognizedText ? Loc.T("Record again") : Loc.T("Start speaking");
        }
    }

    private void OnHeard(string words)
    {
        // Words that arrive after listening has ended are dropped.
        if (IsListening && !string.IsNullOrWhiteSpace(words))
        {
            RecognizedText = words;
        }
    }

    private CancellationTokenSource? _listenCts;


    // A text answer is written to the phone as the student types it, with no need to
    // wait for them to move on (or to close the app for it to be there when they come back).
    partial void OnAnswerTextChanged(string value)
    {
        // Changes made while a question is being drawn are not saved.
        if (_loadingAnswer || !IsTextAnswer || _attempt is null || Current is not { } question)
        {
            return;
        }
        SaveAnswerAsync(question, value);
    }

    // The answer a student corrects by hand, after reading it back, is the one that is saved.
    partial void OnRecognizedTextChanged(string value)
    {
        if (_loadingAnswer || IsListening || !IsSpokenAnswer || _attempt is null || Current is not { Kind: AnswerKind.Recording } question)
        {
            return;
        }
        // The trimmed text is saved, and text that is only whitespace counts as no words.
        HasRecognizedText = value.Trim().Length > 0;
        SaveAnswerAsync(question, value.Trim());
    }
    /// <summary>
    /// The derived properties depend on this flag, so they are announced with it.
    /// </summary>
    partial void OnIsSpokenAnswerChanged(bool value)
    {
        OnPropertyChanged(nameof(IsTypedSpokenAnswer));
        OnPropertyChanged(nameof(IsRecordableSpokenAnswer));
        OnPropertyChanged(nameof(CanStartListening));
        OnPropertyChanged(nameof(ShowSpokenText));
    }
    partial void OnIsListeningChanged(bool value)
    {
        OnPropertyChanged(nameof(CanStartListening));
        OnPropertyChanged(nameof(ShowSpokenText));
    }
    partial void OnHasRecognizedTextChanged(bool value) => OnPropertyChanged(nameof(ShowSpokenText));
}
