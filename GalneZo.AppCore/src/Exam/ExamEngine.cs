using GalneZo.Domain.Models.BaseModels;
using GalneZo.Domain.Models.BaseModels;
using GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;
using GalneZo.Client.Services.Interface.MauiServices;
using GalneZo.Domain.Dtos.ServiceDtos.ProcessService.ExaminationEngine;
using GalneZo.Domain.Models.ServiceModels.ControllerServices.ExamineeAnswerControllerServiceModels;
using GalneZo.AppCore.Services;
using GalneZo.Domain.Models.ServiceModels.ControllerServices.ExaminationQuestionServiceModels;
using System.Text.Json;

namespace GalneZo.AppCore.Exam;

/// <summary>
/// Runs a paper on the device: builds the attempt the player edits locally, picks up an attempt
/// the server already holds, and submits - with a score that comes from the server's marking,
/// never a local guess. Answers are saved to private storage as the candidate answers, and
/// synced in the background.
/// </summary>
public sealed class ExamEngine
{
    private const string ActiveKey = "exam.active";
    private readonly IExaminationEngineCoreAPIService _api;
    private readonly IReviewCoreApiService? _review;
    private readonly IDrillCoreApiService? _drill;
    private readonly OfflineVault? _vault;
    private const string OfflineActiveKey = "exam.offlineActive";
    private readonly IMauiFileStorageService _files;
    private readonly IAttemptCoreApiService? _attempts;
    private readonly IMauiSettingsService _settings;
    private readonly SessionService _session;
    private readonly TimeProvider _clock;

    /// <summary>
    /// Put in the Answer field whenever an image is attached, so the image answer is never sent
    /// with an empty text.
    /// </summary>
    private const string SendableText = "see image for ImageAnswer for answer";

    /// <summary>A negative id is never a real paper, so a review paper can sit beside the real ones in the device.</summary>
    public const long ReviewAttemptId = -1;
    /// <summary>The daily drill - a fixed negative id for the same reason review has one.</summary>
    public const long DrillAttemptId = -2;

    public async Task<ExamAttempt?> StartOfflineAsync(OfflinePaper paper)
    {
        var existing = await LoadOfflineAsync(paper.ExaminationId);
        // An existing offline attempt is resumed as saved, even if the pack has changed since.
        if (existing is not null) return existing;
        if (paper.Questions.Count == 0) return null;

        var attempt = new ExamAttempt
        {
            SessionId = 0, ExaminationId = paper.ExaminationId, PaperName = paper.PaperName,
            ExamName = paper.ExamName, StartedUtc = Now, Duration = TimeSpan.FromMinutes(paper.Minutes),
            IsOffline = true, Watermark = paper.Watermark
        };
        // Ordering by Id keeps question numbers stable between starts of the same pack.
        AddQuestions(attempt, paper.Questions.OrderBy(q => q.Id));
        await SaveAsync(attempt);
        return attempt;
    }

    /// <summary>The saved attempt for a pack, decrypted with the device key - nothing is on disk in the clear.</summary>
    public async Task<ExamAttempt?> LoadOfflineAsync(long examinationId)
    {
        // Without a vault there is no way to read an encrypted attempt, so none is found.
        if (_vault is null) return null;
        var text = await _vault.UnprotectAsync(_files.ReadTextFromFile(OfflineFile(examinationId)));
        // A file that fails to decrypt or parse counts as no attempt rather than an error.
        try { return text is null ? null : JsonSerializer.Deserialize(text, ExamJsonContext.Default.ExamAttempt); }
        catch (Exception) { return null; }
    }

    private async Task ForgetAttemptAsync(ExamAttempt attempt)
    {
        // Online attempts, and offline ones saved without a vault, keep their file and list entry under the plain keys.
        if (!attempt.IsOffline || _vault is null) { await ForgetAsync(attempt.ExaminationId); return; }
        _files.RemoveFileFromFileStorage(OfflineFile(attempt.ExaminationId));
        var left = (await _settings.Get(OfflineActiveKey, string.Empty)).Split(',', StringSplitOptions.RemoveEmptyEntries)
            .Where(id => id != attempt.ExaminationId.ToString());
        await _settings.Save(OfflineActiveKey, string.Join(',', left));
    }

    private static string OfflineFile(long examinationId) => $"attempt-offline-{examinationId}.dat";
    private readonly SemaphoreSlim _syncGate = new(1, 1);

    /// <summary>How long to wait for the server's marking before saying it's still marking.</summary>
    public int ResultPollAttempts { get; init; } = 20;
    public TimeSpan ResultPollDelay { get; init; } = TimeSpan.FromSeconds(3);

    public ExamEngine(
        IExaminationEngineCoreAPIService api, IMauiFileStorageService files, IMauiSettingsService settings,
        SessionService session, TimeProvider clock, IReviewCoreApiService? review = null,
        IDrillCoreApiService? drill = null, OfflineVault? vault = null, IAttemptCoreApiService? attempts = null)
    {
        _attempts = attempts;
        _vault = vault;
        _review = review; _drill = drill;
        _api = api; _files = files; _settings = settings; _session = session; _clock = clock;
    }

    private DateTime Now => _clock.GetUtcNow().UtcDateTime;

    private static string FileFor(long examinationId) => $"attempt-{examinationId}.json";

    public ExamAttempt? Load(long examinationId)
    {
        var text = _files.ReadTextFromFile(FileFor(examinationId));
        if (string.IsNullOrWhiteSpace(text)) return null;
        try { return JsonSerializer.Deserialize(text, ExamJsonContext.Default.ExamAttempt); }
        catch (JsonException) { return null; }
    }

    /// <summary>The papers the candidate still has in progress - what the Continue card on Home offers back.</summary>
    public async Task<IReadOnlyList<long>> ActiveAsync()
    {
        var ids = (await _settings.Get(ActiveKey, string.Empty)).Split(',', StringSplitOptions.RemoveEmptyEntries)
            .Select(long.Parse);
        // Negative ids are review and drill papers, which are not offered on Continue. Ids whose
        // file has gone are dropped too.
        return ids.Where(id => id > 0 && Load(id) != null).ToList();
    }

    /// <summary>
    /// Resumes from the device when possible, otherwise picks up an attempt the server already
    /// holds. Fresh and practice attempts start a new paper with a new session.
    /// </summary>
    public async Task<ExamAttempt?> StartOrResumeAsync(long examinationId, string paperName, string examName, TimeSpan duration, bool practice = false, bool fresh = false)
    {
        var here = Load(examinationId);
        // The device copy always wins over the server's, so unsynced local edits are never
        // overwritten.
        if (here is not null) return here;
        // Practice and fresh starts never pick up a server attempt, as they must begin on a new
        // session.
        if (!practice && !fresh)
        {
            var served = await FromServerAsync(examinationId, paperName, examName, duration);
            if (served is not null) return served;
        }

        var session = await WithRenewalAsync(() => _api.CreateSession(examinationId), r => r?.ResponseCode == "00");
        if (session?.ResponseCode != "00" || session.Response is null)
            throw new ExamUnavailableException(AppCore.Localization.Loc.T("We couldn't start this paper. Check your connection and try again."));

        var paper = await WithRenewalAsync(() => _api.GetMulipleQuestion(new IDPayload { Id = examinationId }), r => r?.ResponseCode == "00");
        if (paper?.ResponseCode != "00" || paper.Response is not { Count: > 0 })
            throw new ExamUnavailableException(AppCore.Localization.Loc.T("This paper isn't available right now. Please try again later."));

        var attempt = new ExamAttempt
        {
            SessionId = session.Response.Id, ExaminationId = examinationId, PaperName = paperName,
            ExamName = examName, StartedUtc = Now,
            Duration = practice ? TimeSpan.Zero : duration, IsPractice = practice
        };
        AddQuestions(attempt, paper.Response.OrderBy(q => q.Id));
        await SaveAsync(attempt);
        return attempt;
    }

    /// <summary>
    /// An attempt the server already holds: its questions, its saved answers and its own start
    /// time, under the server's own session id.
    /// </summary>
    private async Task<ExamAttempt?> FromServerAsync(long examinationId, string paperName, string examName, TimeSpan duration)
    {
        if (_attempts is null) return null;
        try
        {
            var opened = await _attempts.Open(examinationId);
            var open = opened?.Response;
            // With no saved answers there is nothing worth resuming, so the caller starts a fresh
            // session instead.
            if (open is null || open.Answers.Count == 0) return null;

            var paper = await WithRenewalAsync(() => _api.GetMulipleQuestion(new IDPayload { Id = examinationId }), r => r?.ResponseCode == "00");
            if (paper?.ResponseCode != "00" || paper.Response is not { Count: > 0 }) return null;

            var attempt = new ExamAttempt
            {
                SessionId = open.SessionId, ExaminationId = examinationId, PaperName = paperName,
                ExamName = examName, StartedUtc = DateTime.SpecifyKind(open.StartedUtc, DateTimeKind.Utc),
                Duration = duration
            };
            AddQuestions(attempt, paper.Response.OrderBy(q => q.Id));

            // What the server already holds, and where to pick up - so the candidate lands where
            // they stopped, not at question one.
            var ids = attempt.Questions.Select(q => q.Id).ToHashSet();
            // Only plain text answers are restored. Image answers, blank ones and answers for
            // questions no longer in the paper are left out.
            foreach (var answered in open.Answers.Where(a => ids.Contains(a.QuestionId)
                         && string.IsNullOrEmpty(a.ImageAnswerUrl) && !string.IsNullOrWhiteSpace(a.Answer)))
            {
                attempt.Answers[answered.QuestionId] = new SavedAnswer { Text = answered.Answer, ChangedUtc = Now, Synced = true };
            }
            // Resume at the first answerable question with no answer. When every one is answered,
            // FindIndex gives -1 and the candidate starts at question one.
            var resume = attempt.Questions.FindIndex(q => q.IsAnswerable
                                                          && !(attempt.Answers.TryGetValue(q.Id, out var a)
                                                              && a.HasAnswer));
            attempt.CurrentIndex = resume < 0 ? 0 : resume;
            await SaveAsync(attempt);
            return attempt;
        }
        catch (Exception) { return null; }
    }

    public async Task SetAnswerAsync(ExamAttempt attempt, long questionId, string text, string? imageBase64 = null, List<List<SketchPoint>>? strokes = null)
    {
        var answer = attempt.AnswerFor(questionId);
        // A checked practice answer is frozen. An identical text and image is skipped to save a
        // write, but any strokes always count as a change.
        if (answer.IsChecked || (answer.Text == text && answer.ImageBase64 == imageBase64 && strokes is null)) return;
        answer.Text = text; answer.ImageBase64 = imageBase64; answer.Strokes = strokes; answer.ChangedUtc = Now; answer.Synced = false;
        await SaveAsync(attempt);
    }

    public async Task SetFlagAsync(ExamAttempt attempt, long questionId, bool flagged)
    {
        attempt.AnswerFor(questionId).Flagged = flagged;
        await SaveAsync(attempt);
    }

    public Task MoveToAsync(ExamAttempt attempt, int index)
    {
        // For an empty paper the upper bound falls to 0, so the index is always 0.
        attempt.CurrentIndex = Math.Clamp(index, 0, Math.Max(0, attempt.Questions.Count - 1));
        return SaveAsync(attempt);
    }

    private void AddQuestions(ExamAttempt attempt, IEnumerable<ExamainationAPIGetSingleResponseModel> source)
    {
        int number = 0;
        foreach (var q in source)
        {
            var question = new ExamQuestion
            {
                Id = q.Id,
                TypeId = q.QuestionTypeId,
                Html = q.Question ?? string.Empty,
                TopicId = q.TopicId,
                TopicName = NullIfBlank(q.TopicName),
                ImageUrl = NullIfBlank(q.QuestionImage),
                AudioUrl = NullIfBlank(q.QuestionAudio),
                 VideoUrl = NullIfBlank(q.QuestionVideo),
                StructuredData = q.StructuredData,
                Options = q.QuestionAnswers?.Where(o => !string.IsNullOrWhiteSpace(o)).ToList() ?? new List<string>(),
                OptionImages = (q.QuestionAnswerImages ?? new())
                    .Where(i => !string.IsNullOrEmpty(i.Text) && !string.IsNullOrEmpty(i.ImageUrl))
                    .GroupBy(i => i.Text)
                    .ToDictionary(g => g.Key, g => g.First().ImageUrl),
                Time = q.ExamTime
            };
            if (question.IsAnswerable)
            {
                // Only answerable questions take a number, so numbering skips any other items.
                question.Number = ++number;
                // An answer the server sent with the question is already held there, so it comes
                // in marked as synced.
                var saved = AnswerFormat.Clean(q.Answer);
                if (saved.Length > 0)
                    attempt.Answers[question.Id] = new SavedAnswer { Text = saved, ChangedUtc = Now, Synced = true };
            }

            attempt.Questions.Add(question);
        }
    }

    /// <summary>
    /// The questions you got wrong, as a practice paper checked one question at a time.
    /// Returns null when there's nothing due.
    /// </summary>
    public async Task<ExamAttempt?> StartReviewAsync(IReadOnlyList<ExamainationAPIGetSingleResponseModel> due)
    {
        if (due.Count == 0) return null;
        var attempt = new ExamAttempt { ExaminationId = ReviewAttemptId, PaperName = AppCore.Localization.Loc.T("What did I get wrong?"), StartedUtc = Now, IsPractice = true, IsReview = true };
        AddQuestions(attempt, due);
        await SaveAsync(attempt);
        return attempt;
    }

    /// <summary>
    /// Builds today's drill paper from the drill's questions that aren't answered yet.
    /// Null once every chosen question is answered.
    /// </summary>
    public async Task<ExamAttempt?> StartDrillAsync(GalneZo.Domain.Models.DatabaseModels.DrillModels.DrillModel drill)
    {
        var pending = drill.Questions.Where(q => !drill.AnsweredIds.Contains(q.Id)).ToList();
        // Without a day the drill answers can't be tied to a date, so no paper is built.
        if (pending.Count == 0 || string.IsNullOrEmpty(drill.Day)) return null;

        var attempt = new ExamAttempt
            { ExaminationId = DrillAttemptId, PaperName = AppCore.Localization.Loc.T("Daily drill"), StartedUtc = Now,
              IsPractice = true, DrillDay = drill.Day, DrillBodyId = drill.ExaminationBodyId };
        AddQuestions(attempt, pending);
        await SaveAsync(attempt);
        return attempt;
    }

    /// <summary>The saved drill attempt, if there is one for THIS day and exam - else null (it has rolled over).</summary>
    public async Task<ExamAttempt?> LoadDrillAsync(long examBodyId, string day)
    {
        var attempt = Load(DrillAttemptId);
        if (attempt is null) return null;
        // A saved drill from another day or exam body is deleted, so tomorrow's drill starts
        // clean.
        if (attempt.DrillDay == day && attempt.DrillBodyId == examBodyId) return attempt;
        await ForgetAsync(DrillAttemptId);
        return null;
    }

    public async Task<PracticeFeedback?> CheckAsync(ExamAttempt attempt, long questionId)
    {
        var answer = attempt.Answers.GetValueOrDefault(questionId);
        if (!attempt.IsPractice || answer is null || !answer.HasAnswer) return null;
        // Each question is checked with the server once; later calls return the stored feedback.
        if (answer.Check is { } already) return already;

        PracticeCheckModel? checkedAnswer;
        if (attempt.IsDrill)
        {
            // With no drill service there is no check, and the caller gets null.
            var drill = _drill is null ? null : await WithRenewalAsync(
                () => _drill.Answer(new GalneZo.Domain.Models.DatabaseModels.DrillModels.DrillAnswerRequestModel
                    { Day = attempt.DrillDay!, ExaminationBodyId = attempt.DrillBodyId, QuestionId = questionId,
                      Answer = ToApi(attempt, questionId, answer).Answer }),
                r => r?.ResponseCode == "00");
            checkedAnswer = drill?.ResponseCode == "00" ? drill.Response?.Check : null;
        }
        else if (attempt.IsReview)
        {
            var review = await WithRenewalAsync(
                () => _review!.Answer(new GalneZo.Domain.Models.DatabaseModels.ReviewModels.ReviewAnswerRequestModel
                    { QuestionId = questionId, Answer = ToApi(attempt, questionId, answer).Answer }),
                r => r?.ResponseCode == "00");
            checkedAnswer = review?.ResponseCode == "00" ? review.Response?.Check : null;
        }
        else
        {
            var practice = await WithRenewalAsync(
                () => _api.CheckPracticeAnswer(ToApi(attempt, questionId, answer)),
                r => r?.ResponseCode == "00");
            checkedAnswer = practice?.ResponseCode == "00" ? practice.Response : null;
        }
        if (checkedAnswer is null) return null;

        answer.Check = new PracticeFeedback
        {
            IsCorrect = checkedAnswer.IsCorrect,
            CorrectAnswer = checkedAnswer.CorrectAnswer ?? string.Empty,
            Explanation = checkedAnswer.Explanation ?? string.Empty
        };
        // The check itself went to the server, so the background sync must not send it again.
        answer.Synced = true;
        await SaveAsync(attempt);
        return answer.Check;
    }

    /// <summary>Sends any unsent answers. Returns how many went. Quietly does nothing offline, and never overlaps itself.</summary>
    public async Task<int> SyncAsync(ExamAttempt attempt)
    {
        // An offline paper keeps session 0 until submit creates one, and review or drill papers
        // have none, so there is nowhere to send to.
        if (attempt.HasNoSession || attempt.SessionId == 0) return 0;
        // With a zero timeout this returns at once when another sync holds the gate, so a timer
        // tick and a manual sync never send the same answer twice.
        if (!await _syncGate.WaitAsync(0)) return 0;
        try
        {
            var sent = 0;
            foreach (var (questionId, answer) in attempt.Answers.Where(p => !p.Value.Synced && p.Value.HasAnswer).ToList())
            {
                // Stamp the edit before the network call. If the candidate changes this answer
                // while it is in flight, ChangedUtc moves on, the answer stays unsynced and the
                // newer text goes on the next pass.
                var version = answer.ChangedUtc;
                var result = await _api.SubmitSingleAnswer(ToApi(attempt, questionId, answer));
                // Stop at the first refusal rather than skip it. Everything not yet sent stays
                // unsynced and is retried on the next call, in the same order.
                if (result?.ResponseCode != "00") break;
                // Counted as sent even when it went stale, because the server did take a copy.
                if (answer.ChangedUtc == version) answer.Synced = true;
                sent++;
            }
            if (sent > 0) await SaveAsync(attempt);
            return sent;
        }
        catch (Exception) { return 0; }
        finally { _syncGate.Release(); }
    }

    /// <summary>
    /// Submits, then waits a while for the server's own result. If the result is late the paper
    /// is still safely in, and the candidate is told that plainly instead of being left guessing.
    /// </summary>
    public async Task<SubmitResult> SubmitAsync(ExamAttempt attempt, CancellationToken cancellationToken = default)
    {
        if (attempt.HasNoSession)
        {
            // A review has no session to mark - each ticked question was marked on its own as it
            // was checked, so the score here is the record as it stands.
            var checkedCount = attempt.Answers.Values.Count(a => a.IsChecked);
            var right = attempt.Answers.Values.Count(a => a.Check?.IsCorrect == true);
            // Either way gone: a drill that kept handing back a finished question would never end.
            await ForgetAttemptAsync(attempt);
            if (attempt.IsDrill)
            {
                // Done only when every answerable question was checked. A paper with none counts
                // as done.
                var allChecked = attempt.Questions.Where(q => q.IsAnswerable).All(q => attempt.Answers.GetValueOrDefault(q.Id)?.IsChecked == true);
                // The score is a whole percentage of checked questions, for example 3 of 4 right
                // gives 75 and 2 of 3 gives 66. With nothing checked it is 0, which also avoids a
                // divide by zero.
                return new SubmitResult(SubmitOutcome.Reviewed, checkedCount == 0 ? 0 : 100 * right / checkedCount,
                    AppCore.Localization.Loc.F("{0} of {1} right", right, checkedCount),
                    allChecked
                        ? AppCore.Localization.Loc.T("That's today's drill done. Anything you missed comes back in \"What did I get wrong?\".")
                        : AppCore.Localization.Loc.T("The questions you didn't check are still there - finish them any time today."));
            }
            return new SubmitResult(SubmitOutcome.Reviewed, checkedCount == 0 ? 0 : 100 * right / checkedCount,
                AppCore.Localization.Loc.F("{0} of {1} right", right, checkedCount),
                checkedCount == 0 ? AppCore.Localization.Loc.T("Nothing was checked - the questions stay in your deck.")
                    : AppCore.Localization.Loc.T("Right ones come back later; missed ones come back tomorrow."));
        }

        // The new session is saved before any answers go, so a later retry reuses it instead of
        // creating another.
        if (attempt.IsOffline && attempt.SessionId == 0)
        {
            // Going for the server's marking needs a session; try once more before refusing the
            // paper - the phone may have come back online since the candidate started.
            var runSession = await WithRenewalAsync(
                () => _api.CreateSession(attempt.ExaminationId), r => r?.ResponseCode == "00");
            if (runSession?.ResponseCode != "00" || runSession.Response is null)
                return new SubmitResult(SubmitOutcome.Failed, 0, null,
                    AppCore.Localization.Loc.T("You're offline. Your answers are kept on this phone - submit again when you're back online."));
            attempt.SessionId = runSession.Response.Id;
            await SaveAsync(attempt);
        }

        // Only answerable questions with an answer are sent, in paper order.
        var answers = attempt.Questions.Where(q => q.IsAnswerable)
            .Select(q => (q.Id, answer: attempt.Answers.GetValueOrDefault(q.Id)))
            .Where(p => p.answer is not null && p.answer.HasAnswer)
            .Select(p => ToApi(attempt, p.Id, p.answer!))
            .ToList();

        // Nothing is sent and the session is left open, so the candidate can still answer and
        // submit.
        if (answers.Count == 0)
            return new SubmitResult(SubmitOutcome.NoAnswers, 0, null,
                AppCore.Localization.Loc.T("Answer at least one question to get a score, or leave the paper."));

        var submitted = await WithRenewalAsync(
            () => _api.SubmitMultipleAnswer(new ExamineeAnswerApiMultipleRequestModel { Answers = answers }),
            r => r?.ResponseCode == "00");
        // A failed reply is not final. If the server already has a ready result for this session,
        // treat the submit as done and go on to end the session.
        var submitFailed = submitted?.ResponseCode != "00"
            // An earlier submit may have gone through after all - the server knows whether this
            // session is already marked, unlike a lost connection.
            && !await IsAlreadyEndedAsync(attempt);
        if (submitFailed)
            return new SubmitResult(SubmitOutcome.Failed, 0, null,
                AppCore.Localization.Loc.T("We couldn't submit just now. Your answers are safe on this phone - check your connection and press Submit again."));

        var ended = await WithRenewalAsync(
            () => _api.EndSession(new IDPayload { Id = attempt.SessionId }), r => r?.ResponseCode == "00");
        // The server's own message is shown when it gives one.
        if (ended?.ResponseCode != "00")
            return new SubmitResult(SubmitOutcome.Failed, 0, null,
                ended?.Response?.data ?? AppCore.Localization.Loc.T("We couldn't finish the paper just now. Your answers are safe - press Submit again."));

        // Forget the local copy before polling. A cancelled or slow poll then can't leave an
        // already submitted paper on Continue.
        await ForgetAttemptAsync(attempt);

        // Then the server's own number, read off its own marking - never a local guess.
        for (var i = 0; i < ResultPollAttempts; i++)
        {
            // The wait comes before each check, and the first check too, so marking gets a head
            // start. With the defaults the candidate waits at most 20 × 3 s = 60 s before
            // StillMarking. Going through the TimeProvider lets tests skip the wait.
            await Task.Delay(ResultPollDelay, _clock, cancellationToken);
            var status = await _api.GetSessionResultStatus(new IDPayload { Id = attempt.SessionId });
            if (status?.ResponseCode == "00" && status.Response is { IsReady: true } result)
                return new SubmitResult(SubmitOutcome.Marked, result.Percentage,
                    Domain.Helper.ResultHeadline.For(result.Percentage, result.ResultContent), null);
        }

        return new SubmitResult(SubmitOutcome.StillMarking, 0, null,
            AppCore.Localization.Loc.T("Your paper is submitted and still being marked. Your result will appear in Results, and we'll email it to you."));
    }

    public async Task ForgetAsync(long examinationId)
    {
        _files.RemoveFileFromFileStorage(FileFor(examinationId));
        var ids = (await _settings.Get(ActiveKey, string.Empty)).Split(',', StringSplitOptions.RemoveEmptyEntries)
            .Where(id => id != examinationId.ToString()).ToList();
        await _settings.Save(ActiveKey, string.Join(',', ids));
    }

    /// <summary>For sign-out - removes every saved attempt from the device.</summary>
    public async Task ForgetAllAsync()
    {
        foreach (var id in (await _settings.Get(ActiveKey, string.Empty)).Split(',', StringSplitOptions.RemoveEmptyEntries))
            if (long.TryParse(id, out var examinationId)) _files.RemoveFileFromFileStorage(FileFor(examinationId));
        await _settings.Save(ActiveKey, string.Empty);
        foreach (var id in (await _settings.Get(OfflineActiveKey, string.Empty)).Split(',', StringSplitOptions.RemoveEmptyEntries))
            if (long.TryParse(id, out var examId)) _files.RemoveFileFromFileStorage(OfflineFile(examId));
        await _settings.Save(OfflineActiveKey, string.Empty);
        // Clearing the vault as well leaves any offline files that were missed unreadable.
        if (_vault is not null) await _vault.RemoveAllAsync();
    }

    /// <summary>
    /// Offline attempts are only written encrypted. The id list is kept so that sign-out can find
    /// every file to delete.
    /// </summary>
    private async Task SaveAsync(ExamAttempt attempt)
    {
        if (attempt.IsOffline && _vault is not null)
        {
            _files.SaveTextToFile(OfflineFile(attempt.ExaminationId),
                await _vault.ProtectAsync(JsonSerializer.Serialize(attempt, ExamJsonContext.Default.ExamAttempt)));
            var kept = (await _settings.Get(OfflineActiveKey, string.Empty)).Split(',', StringSplitOptions.RemoveEmptyEntries).ToList();
            if (!kept.Contains(attempt.ExaminationId.ToString()))
            {
                kept.Add(attempt.ExaminationId.ToString());
                await _settings.Save(OfflineActiveKey, string.Join(',', kept));
            }
            return;
        }
        _files.SaveTextToFile(FileFor(attempt.ExaminationId), JsonSerializer.Serialize(attempt, ExamJsonContext.Default.ExamAttempt));
        // Every write rewrites the whole attempt, and the id is added to the Continue list only
        // once.
        var ids = (await _settings.Get(ActiveKey, string.Empty)).Split(',', StringSplitOptions.RemoveEmptyEntries).ToList();
        if (!ids.Contains(attempt.ExaminationId.ToString()))
        {
            ids.Add(attempt.ExaminationId.ToString());
            await _settings.Save(ActiveKey, string.Join(',', ids));
        }
    }

    private async Task<bool> IsAlreadyEndedAsync(ExamAttempt attempt)
    {
        // A ready result means the server has already marked this session.
        var result = await _api.GetSessionResultStatus(new IDPayload { Id = attempt.SessionId });
        return result?.ResponseCode == "00" && result.Response is { IsReady: true };
    }

    private ExamineeAnswerApiRequestModel ToApi(ExamAttempt attempt, long questionId, SavedAnswer answer) => new()
    {
        QuestionId = questionId,
        SessionId = attempt.SessionId,
        Answer = answer.ImageBase64 is null ? answer.Text : SendableText,
        ImageAnswer = answer.ImageBase64,
        TimeAnswered = answer.ChangedUtc == default ? Now : answer.ChangedUtc
    };

    private async Task<T> WithRenewalAsync<T>(Func<Task<T>> call, Func<T, bool> succeeded)
    {
        var result = await call();
        // Only one retry, and only when the token was actually renewed. A second failure is
        // returned as it stands for the caller to judge.
        if (!succeeded(result) && await _session.RenewApiTokenAsync()) result = await call();
        return result;
    }

    private static string? NullIfBlank(string? s) => string.IsNullOrWhiteSpace(s) ? null : s;
}

/// <summary>A paper that can't be started; the message says why, in words the learner can read.</summary>
public sealed class ExamUnavailableException(string message) : Exception(message);
