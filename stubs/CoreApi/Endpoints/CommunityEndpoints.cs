// Stand-in for the app's Core API server: community posts (/api/ComunityPost, spelt as the app
// calls it), group links (/api/Utilities) and competitions (/api/Competition), from the seed.
using GalneZo.Domain.Models.BaseModels;
using GalneZo.Domain.Models.DatabaseModels;
using GalneZo.Domain.Models.ServiceModels.ControllerServices.CommunityPostServiceModels;
using GalneZo.Domain.Models.ServiceModels.ControllerServices.CompetionModels;

namespace GalneZo.Stubs.CoreApi.Endpoints;

public static class CommunityEndpoints
{
    private const string NoSuchCompetition = "That competition isn't on the list.";

    public static void MapCommunity(this WebApplication app)
    {
        app.MapGet("/api/ComunityPost/GetAll", (Store store) => Envelope.Ok(store.Posts));

        app.MapPost("/api/ComunityPost/Get", (IDPayload id, Store store) =>
            store.Posts.FirstOrDefault(p => p.Id == id.Id) is { } post
                ? Envelope.Ok(post)
                : Envelope.Fail<ComunityPostResponseResponseModel>("That post isn't there any more."));

        // A bare array, unlike the other replies.
        app.MapGet("/api/Utilities/GetAllCommunityLinks", (Store store) => store.Links);

        // Running means between its dates now; IsRegistered is the caller's own.
        app.MapGet("/api/Competition/GetAllCompetition", (HttpContext http, Store store) =>
        {
            var me = store.Caller(http);
            var now = DateTime.UtcNow;
            return Envelope.Ok(store.Competitions.Select(c => new Competition
            {
                Id = c.Id, Name = c.Name, Description = c.Description, TermsAndCondition = c.TermsAndCondition,
                StartDate = c.StartDate, EndDate = c.EndDate, isActive = c.StartDate <= now && now <= c.EndDate,
                IsRegistered = me is not null && c.Registered.Contains(me.Id), PassingPoint = c.PassingPoint
            }).ToList());
        });

        app.MapPost("/api/Competition/RegisterForCompetition", (RegisterForACompetitionRequestModel join, HttpContext http, Store store) =>
        {
            var me = store.Caller(http);
            var competition = store.Competitions.FirstOrDefault(c => c.Id == join.CompetitionId);
            var why = me is null ? Envelope.SignInFirst
                : join.UserId != me.Id ? "You can only sign yourself up."
                : competition is null ? NoSuchCompetition
                : competition.EndDate < DateTime.UtcNow ? $"{competition.Name} has ended."
                : null;
            if (why is not null) return Envelope.Fail(why, new StringPayload { data = why });
            if (!competition!.Registered.Contains(me!.Id)) competition.Registered.Add(me.Id);
            return Envelope.Ok(new StringPayload { data = $"You're in {competition.Name}." });
        });

        app.MapPost("/api/Competition/GetCompetitionRanking", (CompetitionRankingRequestModel request, Store store) =>
            store.Competitions.FirstOrDefault(c => c.Id == request.CompetitionId) is { } competition
                ? Envelope.Ok(Ranking(store, competition))
                : Envelope.Fail<List<CompetitionRankingResponseModel>>(NoSuchCompetition));
    }

    /// <summary>
    /// Each registered account's points: its best real (not practice) sitting of each of the
    /// competition's papers within its dates, counted when it reaches the passing point, summed.
    /// Accounts with no such sitting aren't on the board; the app ranks the rest.
    /// </summary>
    private static List<CompetitionRankingResponseModel> Ranking(Store store, CompetitionRow competition)
        => competition.Registered.Select(store.Account).OfType<Account>()
            .Select(a => new CompetitionRankingResponseModel
            {
                UserName = a.UserName,
                Points = store.Sessions
                    .Where(s => s.UserId == a.Id && competition.Papers.Contains(s.ExaminationId)
                                && s.Result is { IsPractice: false } r && r.Percentage >= (competition.PassingPoint ?? 0)
                                && r.DateCreated >= competition.StartDate && r.DateCreated <= competition.EndDate)
                    .GroupBy(s => s.ExaminationId)
                    .Sum(paper => (decimal)paper.Max(s => s.Result!.Percentage))
            })
            .Where(row => row.Points > 0)
            .ToList();
}
