// Stand-in for the app's Core API server: how ready the learner is (/api/Readiness) and their
// week's study plan with its target and real-exam outcome (/api/StudyPlan).
using GalneZo.AppCore.Services;
using GalneZo.Domain.Models.DatabaseModels.ProgressModels;
using GalneZo.Domain.Models.DatabaseModels.ReadinessModels;
using GalneZo.Domain.Models.DatabaseModels.StudyPlanModels;

namespace GalneZo.Stubs.CoreApi.Endpoints;

public static class ReadinessEndpoints
{
    private const string NoSuchExam = "That exam isn't in the catalogue.";
    private const string OutOfRange = "A score is from 0 to 100.";

    public static void MapReadiness(this WebApplication app)
    {
        app.MapGet("/api/Readiness", (long examinationBodyId, HttpContext http, Store store) =>
        {
            if (store.Caller(http) is not { } me)
                return Envelope.Fail<ReadinessModel>(Envelope.SignInFirst);
            return store.Body(examinationBodyId) is null
                ? Envelope.Fail<ReadinessModel>(NoSuchExam)
                : Envelope.Ok(Study.Readiness(store, me, examinationBodyId));
        });

        app.MapGet("/api/StudyPlan", (long examinationBodyId, HttpContext http, Store store) =>
        {
            if (store.Caller(http) is not { } me)
                return Envelope.Fail<StudyPlanModel>(Envelope.SignInFirst);
            return store.Body(examinationBodyId) is null
                ? Envelope.Fail<StudyPlanModel>(NoSuchExam)
                : Envelope.Ok(Plan(store, me, examinationBodyId));
        });

        // A null target clears it.
        app.MapPost("/api/StudyPlan/Target", (StudyTargetRequestModel target, HttpContext http, Store store) =>
        {
            if (store.Caller(http) is not { } me)
                return Envelope.Fail<StudyPlanModel>(Envelope.SignInFirst);
            if (store.Body(target.ExaminationBodyId) is null)
                return Envelope.Fail<StudyPlanModel>(NoSuchExam);
            if (target.Target is < 0 or > 100)
                return Envelope.Fail<StudyPlanModel>(OutOfRange);
            State(store, me, target.ExaminationBodyId).Target = target.Target;
            return Envelope.Ok(Plan(store, me, target.ExaminationBodyId));
        });

        // "Not yet" asks again after SnoozeDays; a real score stops the asking.
        app.MapPost("/api/StudyPlan/Outcome", (ExamOutcomeRequestModel outcome, HttpContext http, Store store) =>
        {
            if (store.Caller(http) is not { } me)
                return Envelope.Fail<StudyPlanModel>(Envelope.SignInFirst);
            if (store.Body(outcome.ExaminationBodyId) is null)
                return Envelope.Fail<StudyPlanModel>(NoSuchExam);
            if (outcome.RealScore is < 0 or > 100)
                return Envelope.Fail<StudyPlanModel>(OutOfRange);
            var state = State(store, me, outcome.ExaminationBodyId);
            if (outcome.TookRealExam)
            {
                state.TookRealExam = true;
                state.RealScore = outcome.RealScore;
            }
            else state.AskAgainOn = DateTime.UtcNow.AddDays(StudyPlanRules.SnoozeDays);
            return Envelope.Ok(Plan(store, me, outcome.ExaminationBodyId));
        });
    }

    private static PlanState State(Store store, Account me, long bodyId)
    {
        var state = store.PlanStates.FirstOrDefault(s => s.UserId == me.Id && s.BodyId == bodyId);
        if (state is null) store.PlanStates.Add(state = new PlanState { UserId = me.Id, BodyId = bodyId });
        return state;
    }

    /// <summary>
    /// The week's plan: the drill on as many days as the weekly goal, the reviews due on this
    /// exam's questions, a real paper every MockEveryDays days, and the target against the
    /// prediction. The real exam's outcome is asked AskOutcomeAfterDays after the first paper.
    /// </summary>
    private static StudyPlanModel Plan(Store store, Account me, long bodyId)
    {
        var now = DateTime.UtcNow;
        var state = State(store, me, bodyId);
        var profile = store.ProfileFor(bodyId);
        var monday = ProgressRules.WeekStart(Study.Today(store, me.Id));
        var goal = store.ProgressOf(me.Id).WeeklyGoal;
        var drillDays = store.Drills.Where(d => d.UserId == me.Id && d.ExaminationBodyId == bodyId && d.CompletedOn is not null && d.Day >= monday)
            .Select(d => d.Day).Distinct().Count();
        var due = Study.Deck(store, me.Id).Count(c => c.DueOn <= now && store.Questions[c.QuestionId].Paper.BodyId == bodyId);
        var papers = Study.Sittings(store, me, bodyId).Where(s => !s.IsPractice).Select(s => s.Result!.DateCreated).ToList();
        var predicted = Study.Readiness(store, me, bodyId).Predicted;
        string Score(int stored) => ExamProfiles.Predicted(profile, stored).Headline;

        var items = new List<StudyPlanItem>
        {
            new()
            {
                Key = "drill", Title = "Daily drill", Detail = $"{Math.Min(drillDays, goal)} of {goal} days this week",
                Done = drillDays >= goal, Action = PlanActions.Drill
            },
            new()
            {
                Key = "review", Title = "Go over what you got wrong",
                Detail = due == 0 ? "Nothing due" : due == 1 ? "1 question due" : $"{due} questions due",
                Done = due == 0, Action = PlanActions.Review
            },
            new()
            {
                Key = "paper", Title = "Sit a full paper",
                Detail = papers.Count == 0 ? "You haven't sat one yet" : $"One every {StudyPlanRules.MockEveryDays} days · last on {papers[0]:d MMM}",
                Done = papers.Count > 0 && papers[0] > now.AddDays(-StudyPlanRules.MockEveryDays), Action = PlanActions.Paper
            },
            new()
            {
                Key = "readiness", Title = "Check how ready you are",
                Detail = (state.Target, predicted) switch
                {
                    (null, _) => "Set a target to aim for",
                    ({ } t, null) => $"Target {Score(t)} · sit a paper for a prediction",
                    ({ } t, { } p) => $"Target {Score(t)} · predicted {Score(p)}"
                },
                Done = state.Target is { } target && predicted >= target, Action = PlanActions.Readiness
            }
        };
        return new StudyPlanModel
        {
            Items = items,
            Done = items.Count(i => i.Done),
            Target = state.Target,
            Predicted = predicted,
            AskOutcome = !state.TookRealExam && papers.Count > 0 && now >= papers[^1].AddDays(StudyPlanRules.AskOutcomeAfterDays)
                         && (state.AskAgainOn is null || now >= state.AskAgainOn)
        };
    }
}
