// Stand-in for the app's Core API server: the daily drill (/api/Drill) and the review deck of
// missed questions (/api/Review). Questions go out without their keys; answers are marked here.
using System.Globalization;
using GalneZo.Domain.Models.DatabaseModels.DrillModels;
using GalneZo.Domain.Models.DatabaseModels.ProgressModels;
using GalneZo.Domain.Models.DatabaseModels.ReviewModels;

namespace GalneZo.Stubs.CoreApi.Endpoints;

public static class DrillEndpoints
{
    private const string NoSuchDrill = "We couldn't find that day's drill.";

    public static void MapDrill(this WebApplication app)
    {
        var drill = app.MapGroup("/api/Drill");

        // One drill per learner, day and exam, picked by DrillPicker and served the same all day.
        drill.MapGet("/Today", (long examinationBodyId, string day, HttpContext http, Store store) =>
        {
            if (store.Caller(http) is not { } me)
                return Envelope.Fail<DrillModel>(Envelope.SignInFirst);
            if (store.Body(examinationBodyId) is null || !TryDay(day, out var date))
                return Envelope.Fail<DrillModel>(NoSuchDrill);
            var today = Find(store, me, date, examinationBodyId) ?? Build(store, me, date, examinationBodyId);
            var ids = DrillRules.Split(today?.QuestionIds ?? string.Empty);
            return Envelope.Ok(new DrillModel
            {
                ExaminationBodyId = examinationBodyId,
                Day = day,
                Questions = ids.Select(id => ExamEngineEndpoints.ToModel(store, store.Questions[id].Question, null)).ToList(),
                AnsweredIds = DrillRules.Split(today?.AnsweredIds ?? string.Empty),
                Correct = today?.Correct ?? 0,
                IsComplete = today?.CompletedOn is not null,
                Minutes = Math.Max(1, (int)Math.Round(ids.Count * DrillRules.SecondsPerQuestion / 60.0)),
                Message = today is null ? "There are no quick questions for this exam yet - try one of its papers." : null
            });
        });

        // Marked at once; the last answer finishes the drill and counts the day.
        drill.MapPost("/Answer", (DrillAnswerRequestModel answer, HttpContext http, Store store) =>
        {
            if (store.Caller(http) is not { } me)
                return Envelope.Fail<DrillAnswerResultModel>(Envelope.SignInFirst);
            if (!TryDay(answer.Day, out var date) || Find(store, me, date, answer.ExaminationBodyId) is not { } today)
                return Envelope.Fail<DrillAnswerResultModel>(NoSuchDrill);
            var ids = DrillRules.Split(today.QuestionIds);
            if (!ids.Contains(answer.QuestionId))
                return Envelope.Fail<DrillAnswerResultModel>("That question isn't part of today's drill.");
            var question = store.Questions[answer.QuestionId].Question;
            var right = Marking.Mark(question, answer.Answer);
            var answered = DrillRules.Split(today.AnsweredIds);
            // A repeat is checked again but counted once.
            if (!answered.Contains(question.Id))
            {
                answered.Add(question.Id);
                today.AnsweredIds = DrillRules.Join(answered);
                if (right == true) today.Correct++;
                // A due review picked into the drill moves on as a review; a new miss joins the deck.
                if (Study.Deck(store, me.Id).FirstOrDefault(c => c.QuestionId == question.Id && c.DueOn <= DateTime.UtcNow) is { } card)
                    Study.Reviewed(store, card, right == true);
                else if (right == false)
                    Study.Missed(store, me.Id, question.Id);
                if (answered.Count == ids.Count)
                {
                    today.CompletedOn = DateTime.UtcNow;
                    Study.Studied(store, me.Id, StudyKinds.Drill);
                }
            }
            return Envelope.Ok(new DrillAnswerResultModel
            {
                Answered = answered.Count, Total = ids.Count, Correct = today.Correct, IsComplete = today.CompletedOn is not null,
                Check = Marking.Check(question, right)
            });
        });

        // No exam is sent: the day's drill for the learner's exam, else their newest of that day.
        drill.MapGet("/Summary", (string day, HttpContext http, Store store) =>
        {
            if (store.Caller(http) is not { } me)
                return Envelope.Fail<DrillSummaryModel>(Envelope.SignInFirst);
            if (!TryDay(day, out var date))
                return Envelope.Fail<DrillSummaryModel>(NoSuchDrill);
            var mine = store.Drills.Where(d => d.UserId == me.Id).ToList();
            var today = mine.Where(d => d.Day == date)
                .OrderByDescending(d => d.ExaminationBodyId == me.PreparingFor).ThenByDescending(d => d.Id).FirstOrDefault();
            var monday = ProgressRules.WeekStart(date);
            return Envelope.Ok(new DrillSummaryModel
            {
                Exists = today is not null,
                ExaminationBodyId = today?.ExaminationBodyId ?? 0,
                Total = DrillRules.Split(today?.QuestionIds ?? string.Empty).Count,
                Answered = DrillRules.Split(today?.AnsweredIds ?? string.Empty).Count,
                Correct = today?.Correct ?? 0,
                IsComplete = today?.CompletedOn is not null,
                DoneThisWeek = mine.Where(d => d.CompletedOn is not null && d.Day >= monday && d.Day <= date)
                    .Select(d => d.Day).Distinct().Count()
            });
        });

        var review = app.MapGroup("/api/Review");

        review.MapGet("/Summary", (HttpContext http, Store store) =>
        {
            if (store.Caller(http) is not { } me)
                return Envelope.Fail<ReviewSummaryModel>(Envelope.SignInFirst);
            var deck = Study.Deck(store, me.Id);
            var now = DateTime.UtcNow;
            return Envelope.Ok(new ReviewSummaryModel
            {
                Active = deck.Count,
                DueNow = deck.Count(c => c.DueOn <= now),
                NextDueOn = deck.Where(c => c.DueOn > now).Select(c => (DateTime?)c.DueOn).Min()
            });
        });

        review.MapGet("/Due", (int limit, HttpContext http, Store store) =>
            store.Caller(http) is { } me
                ? Envelope.Ok(new ReviewDueModel
                {
                    Questions = Study.Deck(store, me.Id).Where(c => c.DueOn <= DateTime.UtcNow).OrderBy(c => c.DueOn)
                        .Take(Math.Max(limit, 0))
                        .Select(c => ExamEngineEndpoints.ToModel(store, store.Questions[c.QuestionId].Question, null)).ToList()
                })
                : Envelope.Fail<ReviewDueModel>(Envelope.SignInFirst));

        review.MapPost("/Answer", (ReviewAnswerRequestModel answer, HttpContext http, Store store) =>
        {
            if (store.Caller(http) is not { } me)
                return Envelope.Fail<ReviewAnswerResultModel>(Envelope.SignInFirst);
            if (Study.Deck(store, me.Id).FirstOrDefault(c => c.QuestionId == answer.QuestionId) is not { } card)
                return Envelope.Fail<ReviewAnswerResultModel>("That question isn't in your review deck.");
            var question = store.Questions[card.QuestionId].Question;
            var right = Marking.Mark(question, answer.Answer);
            Study.Reviewed(store, card, right == true);
            Study.Studied(store, me.Id, StudyKinds.Review);
            return Envelope.Ok(new ReviewAnswerResultModel { Check = Marking.Check(question, right) });
        });
    }

    private static bool TryDay(string? day, out DateTime date)
        => DateTime.TryParseExact(day, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date);

    private static DrillDay? Find(Store store, Account me, DateTime day, long bodyId)
        => store.Drills.FirstOrDefault(d => d.UserId == me.Id && d.Day == day && d.ExaminationBodyId == bodyId);

    /// <summary>
    /// DrillPicker over the standalone objective questions of the papers the learner may sit, with
    /// their due reviews and the topics they miss most. Null when there is nothing to pick.
    /// </summary>
    private static DrillDay? Build(Store store, Account me, DateTime day, long bodyId)
    {
        var seen = store.Sessions.Where(s => s.UserId == me.Id).SelectMany(s => s.Answers.Keys)
            .Concat(store.Drills.Where(d => d.UserId == me.Id).SelectMany(d => DrillRules.Split(d.AnsweredIds)))
            .ToHashSet();
        var candidates = store.Papers.Values.Where(p => p.BodyId == bodyId && store.CanSit(me, p))
            .SelectMany(p => DrillPicker.Standalone(p.Questions.Select(q => (q.Id, q.TypeId)))
                .Select(id => new DrillCandidate(id, p.Id, store.Questions[id].Question.TopicId, seen.Contains(id))))
            .ToList();
        var due = Study.Deck(store, me.Id)
            .Where(c => c.DueOn <= DateTime.UtcNow && candidates.Any(x => x.QuestionId == c.QuestionId))
            .OrderBy(c => c.DueOn).Select(c => c.QuestionId).ToList();
        var weak = Study.Topics(store, me, bodyId).ToDictionary(t => t.TopicId, t => t.Total - t.Right);
        var ids = DrillPicker.Pick(DrillPicker.Seed(me.Id, bodyId, day), due, candidates, weak);
        if (ids.Count == 0) return null;
        var drill = new DrillDay
        {
            Id = store.NextId(), DateCreated = DateTime.UtcNow, CreatedById = me.Id,
            UserId = me.Id, Day = day, ExaminationBodyId = bodyId, QuestionIds = DrillRules.Join(ids)
        };
        store.Drills.Add(drill);
        return drill;
    }
}
