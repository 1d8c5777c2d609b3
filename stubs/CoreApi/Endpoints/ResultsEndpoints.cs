// Stand-in for the app's Core API server: the signed-in learner's results (/api/ExamineeResult)
// and the next paper after one (/api/Recommendation).
using GalneZo.Domain.Constant;
using GalneZo.Domain.Models.BaseModels;
using GalneZo.Domain.Models.DatabaseModels;
using GalneZo.Domain.Models.DatabaseModels.RecommendationModels;
using GalneZo.Domain.Models.ServiceModels.ControllerServices.ExaminationResultsServiceModels;

namespace GalneZo.Stubs.CoreApi.Endpoints;

public static class ResultsEndpoints
{
    private const string NoSuchResult = "We couldn't find that result on your account.";

    public static void MapResults(this WebApplication app)
    {
        app.MapGet("/api/ExamineeResult/GetAll", (HttpContext http, Store store) =>
            store.Caller(http) is { } me
                ? Envelope.Ok(Marked(store, me).OrderByDescending(s => s.Result!.DateCreated).Select(s => new ExamineeResultsResponseModel
                {
                    Id = s.Result!.Id, SessionId = s.Id, ExaminationBodyId = s.Result.ExaminationBodyId,
                    ExaminationName = s.Result.ExaminationName, Percentage = s.Result.Percentage, ScoreLabel = s.ScoreLabel,
                    IsPractice = s.Result.IsPractice, DateCreated = s.Result.DateCreated
                }).ToList())
                : Envelope.Fail<List<ExamineeResultsResponseModel>>(Envelope.SignInFirst));

        app.MapPost("/api/ExamineeResult/Get", (IDPayload id, HttpContext http, Store store) =>
            store.Caller(http) is { } me && Marked(store, me).FirstOrDefault(s => s.Result!.Id == id.Id) is { } session
                ? Envelope.Ok(session.Result)
                : Envelope.Fail<ExamineeResult>(NoSuchResult));

        // RecommendationRules weighs the body's papers against the topic this result was weakest in.
        app.MapGet("/api/Recommendation/Next", (long resultId, HttpContext http, Store store) =>
        {
            if (store.Caller(http) is not { } me || Marked(store, me).FirstOrDefault(s => s.Result!.Id == resultId) is not { } session)
                return Envelope.Fail<NextPaperModel>(NoSuchResult);
            var paper = store.Papers[session.ExaminationId];
            var weak = Marking.Topics(store, paper, session).Where(t => t.Right < t.Marked).MinBy(t => t.Percent);
            var mine = store.Sessions.Where(s => s.UserId == me.Id).ToList();
            var pick = RecommendationRules.Pick(new RecommendationInput
            {
                FromExaminationId = paper.Id,
                FromTierId = paper.TierId,
                WeakTopicId = weak?.TopicId,
                WeakTopicPercent = weak?.Percent,
                WeakTopicName = weak?.Name ?? string.Empty,
                FinishedInBody = mine.Where(s => s.Result is not null && store.Papers[s.ExaminationId].BodyId == paper.BodyId)
                    .Select(s => s.ExaminationId).Distinct().Count(),
                Candidates = store.Papers.Values.Where(p => p.BodyId == paper.BodyId).Select(p => Candidate(store, me, mine, p)).ToList()
            }, Random.Shared);

            // With nothing open, the card shows the upgrade, as the pick's reason does.
            var shown = pick.Next ?? pick.Upgrade;
            return Envelope.Ok(new NextPaperModel
            {
                HasNext = shown is not null,
                ExaminationId = shown?.ExaminationId,
                Name = shown is null ? string.Empty : store.Papers[shown.ExaminationId].Name,
                Questions = shown?.Questions ?? 0,
                Minutes = shown?.Minutes ?? 0,
                Reason = pick.Reason,
                UpgradeExaminationId = pick.Upgrade?.ExaminationId,
                UpgradePlan = pick.Upgrade is { } upgrade ? PlanWording.PlanForTier(upgrade.TierId) : null
            });
        });
    }

    private static IEnumerable<Session> Marked(Store store, Account me)
        => store.Sessions.Where(s => s.UserId == me.Id && s.Result is not null);

    private static PaperCandidate Candidate(Store store, Account me, List<Session> mine, Paper paper)
    {
        var answerable = paper.Answerable.ToList();
        return new PaperCandidate
        {
            ExaminationId = paper.Id,
            TierId = paper.TierId,
            Questions = answerable.Count,
            Minutes = paper.Minutes,
            Scope = paper.Scope,
            TopicShares = answerable.Where(q => q.TopicId is not null).GroupBy(q => q.TopicId!.Value)
                .ToDictionary(g => g.Key, g => (double)g.Count() / answerable.Count),
            OpenToUser = store.CanSit(me, paper),
            Started = mine.Any(s => s.ExaminationId == paper.Id),
            Finished = mine.Any(s => s.ExaminationId == paper.Id && s.Result is not null)
        };
    }
}
