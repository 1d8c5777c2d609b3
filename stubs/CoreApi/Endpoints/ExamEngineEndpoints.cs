// Stand-in for the app's Core API server: sitting a paper (/api/ExamEngine), resuming one
// (/api/Attempt) and reporting a question (/api/QuestionReport).
using GalneZo.AppCore.Exam;
using GalneZo.Domain.Constant;
using GalneZo.Domain.Models.BaseModels;
using GalneZo.Domain.Models.DatabaseModels.QuestionReportModels;
using GalneZo.Domain.Models.ServiceModels.ControllerServices.AttemptServiceModels;
using GalneZo.Domain.Models.ServiceModels.ControllerServices.ExaminationQuestionServiceModels;
using GalneZo.Domain.Models.ServiceModels.ControllerServices.ExamineeAnswerControllerServiceModels;
using GalneZo.Domain.Models.ServiceModels.ControllerServices.QuestionReportServiceModels;
using GalneZo.Domain.Models.ServiceModels.ProcessServices.ExaminationEngine;

namespace GalneZo.Stubs.CoreApi.Endpoints;

public static class ExamEngineEndpoints
{
    private const string NoSuchPaper = "That paper isn't in the catalogue.";
    private const string NoSuchSitting = "We couldn't find that sitting on your account.";

    public static void MapExamEngine(this WebApplication app)
    {
        var engine = app.MapGroup("/api/ExamEngine");

        // The plan gate: an unpaid account sits only the free tier's papers.
        engine.MapPost("/CheckExamEligibility", (IDPayload id, HttpContext http, Store store) =>
            Refusal(store, store.Caller(http), id.Id, out _) is { } why
                ? Envelope.Fail(why, new StringPayload { data = why })
                : Envelope.Ok(new StringPayload { data = "You can sit this paper." }));

        engine.MapGet("/StartNewExamination", (long? examinationId, HttpContext http, Store store) =>
        {
            var me = store.Caller(http);
            if (Refusal(store, me, examinationId ?? 0, out var paper) is { } why)
                return Envelope.Fail<IDPayload>(why);
            var session = new Session { Id = store.NextId(), UserId = me!.Id, ExaminationId = paper!.Id, StartedUtc = DateTime.UtcNow };
            store.Sessions.Add(session);
            return Envelope.Ok(new IDPayload { Id = session.Id });
        });

        // Takes the examination id. Answer is the caller's own saved answer, never the key.
        engine.MapPost("/MultipleExaminationQuestion", (IDPayload id, HttpContext http, Store store) =>
        {
            var me = store.Caller(http);
            if (Refusal(store, me, id.Id, out var paper) is { } why)
                return Envelope.Fail<List<ExamainationAPIGetSingleResponseModel>>(why);
            var saved = Sitting(store, me!, paper!.Id, practiceToo: true)?.Answers;
            return Envelope.Ok(paper.Questions.Select(q => ToModel(store, q, saved?.GetValueOrDefault(q.Id))).ToList());
        });

        engine.MapPost("/SubmitSingleExaminationAnswer", (ExamineeAnswerApiRequestModel answer, HttpContext http, Store store) =>
            Save(store, store.Caller(http), [answer]) is { } why
                ? Envelope.Fail<BoolPayload>(why)
                : Envelope.Ok(new BoolPayload { IsTrue = true }));

        engine.MapPost("/SubmitMultipleExaminationAnswer", (ExamineeAnswerApiMultipleRequestModel all, HttpContext http, Store store) =>
            Save(store, store.Caller(http), all.Answers) is { } why
                ? Envelope.Fail<BoolPayload>(why)
                : Envelope.Ok(new BoolPayload { IsTrue = true }));

        // Ending twice is fine: the second call finds the result already there.
        engine.MapPost("/EndExamination", (IDPayload id, HttpContext http, Store store) =>
        {
            if (Own(store, store.Caller(http), id.Id) is not { } session)
                return Envelope.Fail<StringPayload>(NoSuchSitting, new StringPayload { data = NoSuchSitting });
            if (session.Result is null)
            {
                session.EndedUtc = DateTime.UtcNow;
                session.Result = Marking.Result(store, store.Papers[session.ExaminationId], session, store.NextId());
                Study.PaperMarked(store, session);
            }
            return Envelope.Ok(new StringPayload { data = "Your paper is marked." });
        });

        engine.MapPost("/GetSessionResultStatus", (IDPayload id, HttpContext http, Store store) =>
            Own(store, store.Caller(http), id.Id) is { } session
                ? Envelope.Ok(new SessionResultStatusModel
                {
                    IsReady = session.Result is not null,
                    Percentage = session.Result?.Percentage ?? 0,
                    ResultContent = session.Result?.ResultContent ?? string.Empty
                })
                : Envelope.Fail<SessionResultStatusModel>(NoSuchSitting));

        // Saves the answer too, and marks the sitting as practice.
        engine.MapPost("/CheckPracticeAnswer", (ExamineeAnswerApiRequestModel answer, HttpContext http, Store store) =>
        {
            if (Save(store, store.Caller(http), [answer]) is { } why)
                return Envelope.Fail<PracticeCheckModel>(why);
            store.Sessions.First(s => s.Id == answer.SessionId).IsPractice = true;
            var question = store.Questions[answer.QuestionId].Question;
            return Envelope.Ok(Marking.Check(question, Marking.Mark(question, answer.Answer)));
        });

        // The newest unfinished real sitting of a paper, with what it holds.
        app.MapGet("/api/Attempt/Open", (long examinationId, HttpContext http, Store store) =>
        {
            if (store.Caller(http) is not { } me)
                return Envelope.Fail<OpenAttemptModel>(Envelope.SignInFirst);
            if (Sitting(store, me, examinationId, practiceToo: false) is not { } session)
                return Envelope.Ok<OpenAttemptModel>(null, "No unfinished sitting of this paper.");
            return Envelope.Ok(new OpenAttemptModel
            {
                SessionId = session.Id,
                StartedUtc = session.StartedUtc,
                Answers = session.Answers.Select(a => new OpenAttemptAnswer
                {
                    QuestionId = a.Key, Answer = a.Value.Text,
                    ImageAnswerUrl = a.Value.ImageBase64 is null ? null : "data:image/png;base64," + a.Value.ImageBase64
                }).ToList()
            });
        });

        // One entry per paper with an unfinished real sitting that holds answers, newest first.
        app.MapGet("/api/Attempt/Unfinished", (HttpContext http, Store store) =>
        {
            if (store.Caller(http) is not { } me)
                return Envelope.Fail<OpenAttemptListModel>(Envelope.SignInFirst);
            var attempts = store.Sessions.Where(s => s.UserId == me.Id).Select(s => s.ExaminationId).Distinct()
                .Select(examId => Sitting(store, me, examId, practiceToo: false))
                .Where(s => s is not null && s.Answers.Values.Any(a => AnswerFormat.Clean(a.Text).Length > 0))
                .OrderByDescending(s => s!.Id)
                .Select(s => new OpenAttemptListItem
                {
                    ExaminationId = s!.ExaminationId,
                    ExaminationName = store.Papers[s.ExaminationId].Name,
                    Answered = s.Answers.Values.Count(a => AnswerFormat.Clean(a.Text).Length > 0),
                    Total = store.Papers[s.ExaminationId].Answerable.Count()
                }).ToList();
            return Envelope.Ok(new OpenAttemptListModel { Attempts = attempts });
        });

        app.MapPost("/api/QuestionReport/Submit", (SubmitQuestionReportRequestModel report, HttpContext http, Store store) =>
        {
            if (store.Caller(http) is not { } me)
                return Envelope.Fail<BoolPayload>("Please sign in to report a question.");
            if (!store.Questions.TryGetValue(report.QuestionId, out var found))
                return Envelope.Fail<BoolPayload>("We couldn't find that question.");
            if (!QuestionReportReasons.Labels.ContainsKey(report.Reason ?? string.Empty))
                return Envelope.Fail<BoolPayload>("Please choose what is wrong with the question.");
            var comment = report.Comment?.Trim();
            store.Reports.Add(new QuestionReport
            {
                Id = store.NextId(), DateCreated = DateTime.UtcNow, CreatedById = me.Id, QuestionId = report.QuestionId,
                ExaminationId = found.Paper.Id, UserId = me.Id, Reason = report.Reason!,
                Comment = string.IsNullOrEmpty(comment) ? null : comment[..Math.Min(comment.Length, 1000)],
                Status = QuestionReportStatus.Open
            });
            return Envelope.Ok(new BoolPayload { IsTrue = true });
        });
    }

    /// <summary>Why the caller may not sit the paper, or null when they may.</summary>
    internal static string? Refusal(Store store, Account? me, long examinationId, out Paper? paper)
    {
        store.Papers.TryGetValue(examinationId, out paper);
        if (me is null) return Envelope.SignInFirst;
        if (paper is null) return NoSuchPaper;
        if (store.CanSit(me, paper)) return null;
        var plan = PlanWording.PlanForTier(paper.TierId);
        return PlanWording.LockedMessage(paper.Name, PlanWording.LevelForTier(paper.TierId), plan,
            store.Plan(plan)?.MonthlyPrice ?? 0, store.PlanOf(me) ?? string.Empty);
    }

    private static Session? Own(Store store, Account? me, long sessionId)
        => me is null ? null : store.Sessions.FirstOrDefault(s => s.Id == sessionId && s.UserId == me.Id);

    private static Session? Sitting(Store store, Account me, long examinationId, bool practiceToo)
        => store.Sessions.Where(s => s.UserId == me.Id && s.ExaminationId == examinationId && s.EndedUtc is null
                                     && (practiceToo || !s.IsPractice))
            .MaxBy(s => s.Id);

    /// <summary>Stores the answers, each under its sitting, or none when any is refused.</summary>
    private static string? Save(Store store, Account? me, List<ExamineeAnswerApiRequestModel> answers)
    {
        if (me is null) return Envelope.SignInFirst;
        foreach (var answer in answers)
        {
            if (Own(store, me, answer.SessionId) is not { } session) return NoSuchSitting;
            if (session.EndedUtc is not null) return "This paper has already been submitted.";
            if (!store.Questions.TryGetValue(answer.QuestionId, out var found) || found.Paper.Id != session.ExaminationId)
                return "That question isn't part of this paper.";
        }
        foreach (var answer in answers)
            store.Sessions.First(s => s.Id == answer.SessionId).Answers[answer.QuestionId] =
                new GivenAnswer(answer.Answer ?? string.Empty, answer.ImageAnswer, answer.TimeAnswered);
        return null;
    }

    internal static ExamainationAPIGetSingleResponseModel ToModel(Store store, Question q, GivenAnswer? saved) => new()
    {
        Id = q.Id,
        QuestionTypeId = q.TypeId,
        Question = q.Text,
        TopicId = q.TopicId,
        TopicName = q.TopicId is { } topic ? store.Topics.GetValueOrDefault(topic) : null,
        QuestionImage = q.Image,
        QuestionAudio = q.Audio is null ? null : new Uri(new Uri(store.BaseUrl), q.Audio).ToString(),
        QuestionVideo = q.Video,
        StructuredData = q.Data?.GetRawText(),
        QuestionAnswers = q.Options,
        // A drawn answer can't come back as text, so it reads as none.
        Answer = saved is { ImageBase64: null } && saved.Text.Length > 0 ? saved.Text : AnswerFormat.NoAnswer,
    };
}
